namespace ProductConsoleClient.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using Xunit;

    // Each test runs the client's own action methods against a freshly started stand-in service
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// The service process this instance started.
        /// </summary>
        readonly Process service;

        public ProgramTests()
        {
            // Runs ProductService.dll through the dotnet host from the test output directory, so
            // the service build must be copied beside the test assembly.
            service = Process.Start("dotnet", Path.Combine(AppContext.BaseDirectory, "ProductService.dll"));

            // Wait until it answers
            using (HttpClient client = new HttpClient())
            {
                // Until the service listens, Wait throws an AggregateException around the
                // connection failure, and the loop sleeps and retries. At tries 300 the filter no
                // longer matches and the exception escapes, failing the test after about 30
                // seconds. Any answer, even an error status, counts as ready.
                for (int tries = 0; ; tries++)
                {
                    try
                    {
                        client.GetAsync("http://localhost:9000/api/products/GetAllProducts").Wait();
                        return;
                    }
                    catch (AggregateException) when (tries < 300)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
        }

        public void Dispose()
        {
            // Waiting for exit frees port 9000 before the next test's constructor starts another
            // service.
            service.Kill();
            service.WaitForExit();
        }

        // Calls one of the client's private static action methods
        static Task call(string name, params object[] args)
        {
            // Product's assembly is the client's, so this finds its Program class. A misspelt name
            // makes GetMethod return null, and Invoke then throws a NullReferenceException.
            return (Task)typeof(Product).Assembly.GetType("ProductConsoleClient.Program")
                .GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        /// <summary>
        /// The cast throws unless the method returns exactly Task&lt;T&gt;.
        /// </summary>
        static Task<T> call<T>(string name, params object[] args)
        {
            return (Task<T>)call(name, args);
        }

        [Fact]
        public async Task GetAllProductsListsTheStartingProducts()
        {
            List<Product> products = await call<List<Product>>("getAllProducts");

            Assert.Equal(new[] { "Product1", "Product2", "Product3" }, products.Select(p => p.Name));
        }

        [Fact]
        public async Task GetProductReadsAHeldIdAndGivesNullForAnother()
        {
            Assert.Equal("Product2", (await call<Product>("getProduct", 2)).Name);
            Assert.Null(await call<Product>("getProduct", 99));
        }

        [Fact]
        public async Task PostProductsStoresThemUnderTheNextIds()
        {
            List<Product> products = await call<List<Product>>("postProducts");

            // Ids 1 to 3 are held, so the three posted products get 4, 5 and 6 in list order.
            Assert.Equal(new[] { 4, 5, 6 }, products.Select(p => p.Id));
            Assert.Equal("Product5", (await call<Product>("getProduct", 5)).Name);
        }

        [Fact]
        public async Task PostProductStoresItUnderTheNextId()
        {
            Product product = await call<Product>("postProduct");
            Product stored = await call<Product>("getProduct", product.Id);

            Assert.Equal(4, product.Id);
            Assert.Equal("Added Product", stored.Name);
            Assert.Equal(666.66M, stored.Price);
        }

        [Fact]
        public async Task UpdateProductsStoresProducts4And5()
        {
            // Products 4 and 5 not yet held, then only product 4
            await call("updateProducts");
            // Now id 4 is held but id 5 is not, and product 4 must keep its posted name.
            await call<Product>("postProduct");
            await call("updateProducts");
            Assert.Equal("Added Product", (await call<Product>("getProduct", 4)).Name);

            // The posted list gets ids 5, 6 and 7, so ids 4 and 5 are both held for the next
            // update.
            await call<List<Product>>("postProducts");
            await call("updateProducts");
            Product product4 = await call<Product>("getProduct", 4);
            Product product5 = await call<Product>("getProduct", 5);

            Assert.Equal("UPDATED Product 4 Name", product4.Name);
            Assert.Equal("UPDATED Product 5 Name", product5.Name);
            Assert.Equal(9999.9M, product5.Price);
        }

        [Fact]
        public async Task UpdateProductStoresProduct7()
        {
            // Product 7 not yet held
            Assert.Null(await call<Product>("updateProduct"));

            // Three posted products take ids 4 to 6, and the single post takes 7, so the product
            // the update targets now exists.
            await call<List<Product>>("postProducts");
            await call<Product>("postProduct");
            Product product = await call<Product>("updateProduct");
            Product stored = await call<Product>("getProduct", 7);

            Assert.Equal(7, product.Id);
            Assert.Equal("UPDATED Product 7 Name", stored.Name);
            Assert.Equal(9999.9M, stored.Price);
        }
    }
}
