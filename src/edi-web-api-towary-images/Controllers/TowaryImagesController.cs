/*
 * Serves files from the directory set as ImagesPath in the Config section for GET requests on
 * Attachments/Towary/{guidPrefix}/{guid}/{filename}. The three route segments are joined under
 * that root and resolved to an absolute path. A file is served only if that path stays under the
 * resolved root and the file exists. Its content type comes from the extension, with image/jpeg
 * for unknown ones, and the file is read whole into memory. Other cases answer 404, and exceptions
 * answer 500 with their message. A separate /test endpoint serves a fixed file from the content
 * root.
 */
using WebApiTowaryImages.Models;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;

namespace WebApiTowaryImages.Controllers
{
    [Route("Attachments/Towary")]
    [ApiController]
    public class TowaryImagesController : ControllerBase
    {

        private readonly ConfigModel _configuration;
        private readonly IWebHostEnvironment _env;

        public TowaryImagesController(IConfiguration configuration, IWebHostEnvironment env)
        {
            _configuration = configuration.GetSection("Config").Get<ConfigModel>();
            _env = env;
        }

        [HttpGet("{guidPrefix}/{guid}/{filename}")]
        public ActionResult GetImage(string guidPrefix, string guid, string filename)
        {
            try
            {
                
                // The trailing slash makes the prefix check match whole directory names: with root
                // /img, a resolved /img2/a.jpg does not start with /img/ and is refused.
                string basePath = System.IO.Path.GetFullPath(_configuration.ImagesPath + "/");
                string filepath = _configuration.ImagesPath + "/" + guidPrefix + "/" + guid + "/" + filename;
                string fullPath = System.IO.Path.GetFullPath(filepath);

                if (fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(fullPath))
                {
                    var provider = new FileExtensionContentTypeProvider();
                    string contentType;

                    if (!provider.TryGetContentType(fullPath, out contentType))
                    {
                        contentType = "image/jpeg";
                    }

                    return File(System.IO.File.ReadAllBytes(fullPath), contentType);
                }
                else
                {
                    // The message shows the joined path as requested, before it was resolved.
                    return StatusCode(404, $"Nie znaleziono pliku: '{filepath}'.");
                }

            }
            catch (Exception ex)
            {
                return StatusCode(500, ex.Message);
            }
        }
        /// <summary>
        /// The leading slash makes this route absolute, so it is /test and not under
        /// Attachments/Towary.
        /// </summary>
        [HttpGet("/test")]
        public ActionResult Test()
        {
            try
            {
               
                string filepath = System.IO.Path.Combine(_env.ContentRootPath, "Resources", "1a.jpg");

                if (System.IO.File.Exists(filepath))
                {
                    var provider = new FileExtensionContentTypeProvider();
                    string contentType;

                    if (!provider.TryGetContentType(filepath, out contentType))
                    {
                        contentType = "image/jpeg";
                    }

                    return File(System.IO.File.ReadAllBytes(filepath), contentType);
                }
                else
                {
                    return StatusCode(404, $"Nie znaleziono pliku: '{filepath}'.");
                }

            }
            catch (Exception ex)
            {
                return StatusCode(500, ex.Message);
            }
        }
    }
}
