namespace ProductConsoleClient
{
    // A product as the products Web API sends and takes it
    public class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Decimal keeps prices such as 666.66 exact for the tests' equality checks.
        /// </summary>
        public decimal Price { get; set; }
        public string Category { get; set; }
    }
}
