/*
 * Integration tests that host the web API in memory through WebApplicationFactory and check the
 * image route, its error answers, the placeholder picture route and the Swagger document. Each
 * test instance builds its own temp tree with an images folder and a sibling "secret" folder,
 * points Config:ImagesPath at the images folder, and deletes the tree on dispose.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using WebApiTowaryImages.Controllers;
using Xunit;

namespace WebApiTowaryImages.Tests
{
    public class TowaryImagesTests : IClassFixture<WebApplicationFactory<TowaryImagesController>>, IDisposable
    {
        private static readonly byte[] Bytes = { 1, 2, 3 };
        /// <summary>
        /// A new GUID per instance keeps trees from different tests apart, since xUnit creates a
        /// fresh class instance for each test case.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly WebApplicationFactory<TowaryImagesController> _factory;

        public TowaryImagesTests(WebApplicationFactory<TowaryImagesController> factory)
        {
            string dir = Path.Combine(_root, "imgs", "ab", "1234");
            Directory.CreateDirectory(dir);
            // The "secret" copy lies outside the configured images root, so it is the target of
            // the traversal case below.
            Directory.CreateDirectory(Path.Combine(_root, "secret"));
            File.WriteAllBytes(Path.Combine(dir, "x.png"), Bytes);
            File.WriteAllBytes(Path.Combine(dir, "x.unknownext"), Bytes);
            File.WriteAllBytes(Path.Combine(_root, "secret", "x.png"), Bytes);
            // The images root is one level below _root, which leaves "secret" beside it rather
            // than inside it.
            _factory = factory.WithWebHostBuilder(b => b.UseSetting("Config:ImagesPath", Path.Combine(_root, "imgs")));
        }

        /// <summary>
        /// Recursive delete removes every file and folder written in the constructor.
        /// </summary>
        public void Dispose() => Directory.Delete(_root, true);

        /// <summary>
        /// The second case expects an extension with no known mapping to fall back to image/jpeg.
        /// </summary>
        [Theory]
        [InlineData("/Attachments/Towary/ab/1234/x.png", "image/png")]
        [InlineData("/Attachments/Towary/ab/1234/x.unknownext", "image/jpeg")]
        public async Task ServesFileWithContentTypeFromExtension(string url, string contentType)
        {
            var response = await _factory.CreateClient().GetAsync(url);

            Assert.Equal(200, (int)response.StatusCode);
            Assert.Equal(contentType, response.Content.Headers.ContentType.MediaType);
            Assert.Equal(Bytes, await response.Content.ReadAsByteArrayAsync());
        }

        /// <summary>
        /// Each case gives the expected status and a substring of the body, so the traversal
        /// attempt must look exactly like a missing file.
        /// </summary>
        [Theory]
        [InlineData("/Attachments/Towary/ab/1234/missing.png", 404, "Nie znaleziono pliku")]
        [InlineData("/Attachments/Towary/../secret/x.png", 404, "Nie znaleziono pliku")]
        [InlineData("/Attachments/Towary/ab/1234/x\0.png", 500, "Null character in path")]
        public async Task AnswersErrors(string path, int status, string message)
        {
            // Raw paths: an HTTP client would drop the ".." and refuse the null character.
            var context = await _factory.Server.SendAsync(c =>
            {
                c.Request.Method = "GET";
                c.Request.Path = path;
            });

            Assert.Equal(status, context.Response.StatusCode);
            Assert.Contains(message, new StreamReader(context.Response.Body).ReadToEnd());
        }

        [Fact]
        public async Task TestServesPlaceholderPicture()
        {
            // The expected bytes are read from the content root the hosted app uses, so they match
            // the file it serves.
            string contentRoot = _factory.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath;

            var response = await _factory.CreateClient().GetAsync("/test");

            Assert.Equal(200, (int)response.StatusCode);
            Assert.Equal("image/jpeg", response.Content.Headers.ContentType.MediaType);
            Assert.Equal(File.ReadAllBytes(Path.Combine(contentRoot, "Resources", "1a.jpg")), await response.Content.ReadAsByteArrayAsync());
        }

        [Fact]
        public async Task SwaggerDescribesBothRoutes()
        {
            var client = _factory.CreateClient();

            string json = await client.GetStringAsync("/swagger/v1/swagger.json");

            // The quotes make the match a whole path key in the JSON, route template braces
            // included.
            Assert.Contains("\"/Attachments/Towary/{guidPrefix}/{guid}/{filename}\"", json);
            Assert.Contains("\"/test\"", json);
            Assert.True((await client.GetAsync("/swagger/index.html")).IsSuccessStatusCode);
        }
    }
}
