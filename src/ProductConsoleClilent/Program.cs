/*
 * Runs a fixed sequence of HTTP calls against a products web API at a local address: list all
 * products, create several, create one, list again, update two, update one, list once more. Each
 * action method makes its own HttpClient and sends one request (the update methods first fetch the
 * products they edit). On success it reads the JSON body into Product objects and prints them; on
 * failure it prints an error and returns null or nothing. Main blocks on each task, so the steps
 * run strictly in order. The static request and response fields are shared and overwritten by
 * every call.
 */
namespace ProductConsoleClient
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;

    class Program
    {

        static readonly string serviceUrl = "http://localhost:9000/api/products";
        /// <summary>
        /// Reassigned by every request in every method, so it holds only the latest response;
        /// inside the update methods, getProduct overwrites it before the PUT reassigns it again.
        /// </summary>
        static HttpResponseMessage response;

        static HttpRequestMessage request;

        /// <summary>
        /// Wait blocks until each task finishes, so no request starts before the previous one
        /// completes; the returned values are discarded and only the console output shows results.
        /// </summary>
        static void Main(string[] args)
        {

            // Get All Products
            getAllProducts().Wait();

            // Post Multiple Products
            postProducts().Wait();

            // Post a Product
            postProduct().Wait();

            // Get All Products
            getAllProducts().Wait();

            // Update Multiple Products
            updateProducts().Wait();

            // Update a Products
            updateProduct().Wait();

            // Get All Products
            getAllProducts().Wait();


            Console.WriteLine("Press Any Key to Exit...");
            Console.ReadKey();

        }

        #region Action Methods
        /// <summary>
        /// Returns null when the server answers with a non-success status, and the update methods
        /// treat that null as a reason to stop before sending any PUT.
        /// </summary>
        static async Task<Product> getProduct(int Id)
        {

            Product product = null;
            HttpClient client = new HttpClient();

            // Send GET Request - Use Passed in Id
             request = new HttpRequestMessage(HttpMethod.Get, serviceUrl + "/GetProduct/" + Id);
             response = await client.SendAsync(request);
            if (response.IsSuccessStatusCode)
            {
                // Get Response
                product = await response.Content.ReadAsAsync<Product>();
            }
            else
            {
                Console.WriteLine("ERROR:  Product Data Not Found");
            }

            return product;
        }


        /// <summary>
        /// Returns null on a failed status; on success it prints each product as Id, Name, Price
        /// and Category, in that order, before returning the list.
        /// </summary>
        static async Task<List<Product>> getAllProducts()
        {
            List<Product> products = null;
            HttpClient client = new HttpClient();

            // Send GET Request
             request = new HttpRequestMessage(HttpMethod.Get, serviceUrl + "/GetAllProducts");
             response = await client.SendAsync(request);

            if (!response.IsSuccessStatusCode)
            {
                Console.WriteLine("ERROR:  Product Data Not Found");
            }
            else
            {
                // Get Response
                products = await response.Content.ReadAsAsync<List<Product>>();

                Console.WriteLine("Products Found: ");
                foreach (Product product in products)
                {
                    Console.WriteLine("\tID: " + product.Id + ", " + product.Name + ", "
                        + product.Price.ToString() + ", " + product.Category);
                }
            }

            return products;
        }


        /// <summary>
        /// Id is not set on the new product; the Id that is printed and returned comes from the
        /// server's response body.
        /// </summary>
        static async Task<Product> postProduct()
        {

            Product product;
            HttpClient client = new HttpClient();

            // Create New Product
            product = new Product();
            product.Name = "Added Product";
            product.Price = 666.66M;
            product.Category = "Condiments";

            // Send POST Request - Passing a Payload of Product
            response = await client.PostAsJsonAsync(serviceUrl + "/PostProduct", product);

            if (response.IsSuccessStatusCode)
            {
                // Response contains info about the created Entity
                Product newProduct = await response.Content.ReadAsAsync<Product>();

                Console.WriteLine("New Product Created: ");
                Console.WriteLine("\tID: " + newProduct.Id + ", " + newProduct.Name + ", "
                    + newProduct.Price.ToString() + ", " + newProduct.Category);
                return newProduct;
            }
            else
            {
                Console.WriteLine("ERROR:  Products Not Posted." + response.ReasonPhrase);
                return null;
            }
        }


        /// <summary>
        /// Sends all three products in one POST; on success the local list is replaced by the list
        /// the server returns, so the printed entries reflect the server's values rather than the
        /// ones built here.
        /// </summary>
        static async Task<List<Product>> postProducts()
        {

            List<Product> products = new List<Product>();
            HttpClient client = new HttpClient();

            // Create New Products
            Product product1 = new Product();
            product1.Name = "Product4";
            product1.Price = 111.1M;
            product1.Category = "Condiments";
            products.Add(product1);

            Product product2 = new Product();
            product2.Name = "Product5";
            product2.Price = 222.2M;
            product2.Category = "Hardware";
            products.Add(product2);

            Product product3 = new Product();
            product3.Name = "Product6";
            product3.Price = 333.3M;
            product3.Category = "Toys";
            products.Add(product3);

            // Send POST Request - Passing a Payload of Product
            response = await client.PostAsJsonAsync(serviceUrl + "/PostProducts", products);

            if (response.IsSuccessStatusCode)
            {
                // Response contains info about the created Entity
                products = await response.Content.ReadAsAsync<List<Product>>();

                Console.WriteLine("New Products Created: ");
                foreach (Product product in products)
                {
                    Console.WriteLine("\tID: " + product.Id + ", " + product.Name + ", "
                        + product.Price.ToString() + ", " + product.Category);
                }
            }
            else
            {
                Console.WriteLine("ERROR:  Products Not Posted." + response.ReasonPhrase);
                return null;
            }

            return products;
        }



        /// <summary>
        /// Fetches product 7 first so the PUT payload carries its current Id and Category, changing
        /// only Name and Price; if the fetch fails, no PUT is sent and null is returned.
        /// </summary>
        static async Task<Product> updateProduct()
        {

            Product product;
            HttpClient client = new HttpClient();

            // Get Product Id=7 Before Updating
            product = await getProduct(7);
            if (product == null)
            {
                Console.WriteLine("ERROR:  Product Not Updated.");
                return null;
            }
            product.Name = "UPDATED Product 7 Name";
            product.Price = 9999.9M;

            //Send PUT Request - Passing a Payload of Product
            response = await client.PutAsJsonAsync(serviceUrl + "/PutProduct", product);

            if (response.IsSuccessStatusCode)
            {
                // Replaces the locally edited object with the server's version from the response
                // body, so the printed values are what the server sent back.
                product = await response.Content.ReadAsAsync<Product>();

                Console.WriteLine("Product Updated: ");
                Console.WriteLine("\tID: " + product.Id + ", " + product.Name + ", "
                    + product.Price.ToString() + ", " + product.Category);
            }
            else
            {
                Console.WriteLine("ERROR:  Product Not Updated.");
                return null;
            }

            return product;
        }

        /// <summary>
        /// Both products must be found before anything is sent; if Id 4 or 5 is missing, the method
        /// returns without a PUT. Product 4 has only its name changed, while product 5 also gets a
        /// new price.
        /// </summary>
        static async Task updateProducts()
        {

            List<Product> products = new List<Product>();
            HttpClient client = new HttpClient();

            // Get Products Before Updating
            Product product1 = await getProduct(4);
            if (product1 == null)
            {
                Console.WriteLine("ERROR:  Products Not Updated.");
                return;
            }
            product1.Name = "UPDATED Product 4 Name";
            products.Add(product1);

            Product product2 = await getProduct(5);
            if (product2 == null)
            {
                Console.WriteLine("ERROR:  Products Not Updated.");
                return;
            }
            product2.Name = "UPDATED Product 5 Name";
            product2.Price = 9999.9M;
            products.Add(product2);

            //Send PUT Request - Passing a Payload of Product
            response = await client.PutAsJsonAsync(serviceUrl + "/PutProducts", products);
            if (!response.IsSuccessStatusCode)
            {
                Console.WriteLine("ERROR:  Products Not Updated.");
            }
            else
            {
                Console.WriteLine("Products Updated: ");
                // Prints the locally edited list rather than reading the response body, so the
                // output shows what was sent, not what the server stored.
                foreach (Product product in products)
                {
                    Console.WriteLine("\tID: " + product.Id + ", " + product.Name + ", "
                        + product.Price.ToString() + ", " + product.Category);
                }
            }

            return;
        }
        #endregion

    }
}
