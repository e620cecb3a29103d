using Microsoft.AspNetCore.Mvc.Testing;
using WebApiTowaryImages.Controllers;
using Xunit;

namespace WebApiTowaryImages.Tests
{
    public class TowaryImagesTests : IClassFixture<WebApplicationFactory<TowaryImagesController>>
    {
        private readonly WebApplicationFactory<TowaryImagesController> _factory;

        public TowaryImagesTests(WebApplicationFactory<TowaryImagesController> factory)
        {
            _factory = factory;
        }

        [Fact]
        public async Task SwaggerDescribesBothRoutes()
        {
            var client = _factory.CreateClient();

            string json = await client.GetStringAsync("/swagger/v1/swagger.json");

            Assert.Contains("\"/Attachments/Towary/{guidPrefix}/{guid}/{filename}\"", json);
            Assert.Contains("\"/test\"", json);
            Assert.True((await client.GetAsync("/swagger/index.html")).IsSuccessStatusCode);
        }
    }
}
