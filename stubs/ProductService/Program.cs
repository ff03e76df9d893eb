// A stand-in for the products Web API that ProductConsoleClient calls,
// keeping its products in memory: only the routes that the client calls.
namespace ProductService
{
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Routing;

    public class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public string Category { get; set; }
    }

    class Program
    {
        static readonly List<Product> products = new List<Product>
        {
            new Product { Id = 1, Name = "Product1", Price = 1.1M, Category = "Condiments" },
            new Product { Id = 2, Name = "Product2", Price = 2.2M, Category = "Hardware" },
            new Product { Id = 3, Name = "Product3", Price = 3.3M, Category = "Toys" }
        };

        static void Main(string[] args)
        {
            WebApplication app = WebApplication.Create(args);
            RouteGroupBuilder api = app.MapGroup("/api/products");

            api.MapGet("/GetAllProducts", () => products);

            api.MapGet("/GetProduct/{id}", (int id) =>
            {
                Product product = products.Find(p => p.Id == id);
                return product == null ? Results.NotFound() : Results.Ok(product);
            });

            api.MapPost("/PostProduct", (Product product) => add(product));

            api.MapPost("/PostProducts", (List<Product> list) =>
            {
                list.ForEach(p => add(p));
                return list;
            });

            api.MapPut("/PutProduct", (Product product) =>
                replace(product) ? Results.Ok(product) : Results.NotFound());

            api.MapPut("/PutProducts", (List<Product> list) =>
                list.All(replace) ? Results.Ok(list) : Results.NotFound());

            app.Run("http://localhost:9000");
        }

        // Store under the next free id
        static Product add(Product product)
        {
            product.Id = products.Max(p => p.Id) + 1;
            products.Add(product);
            return product;
        }

        // Replace the product of the same id; false when no such id
        static bool replace(Product product)
        {
            int index = products.FindIndex(p => p.Id == product.Id);
            if (index < 0)
            {
                return false;
            }
            products[index] = product;
            return true;
        }
    }
}
