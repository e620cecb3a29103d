using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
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

        [Fact]
        public async Task TestServesPlaceholderPicture()
        {
            string contentRoot = _factory.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath;

            var response = await _factory.CreateClient().GetAsync("/test");

            Assert.Equal(200, (int)response.StatusCode);
            Assert.Equal("image/jpeg", response.Content.Headers.ContentType.MediaType);
            Assert.Equal(File.ReadAllBytes(Path.Combine(contentRoot, "Resources", "1a.jpg")), await response.Content.ReadAsByteArrayAsync());
        }
    }
}
