/*
 * Bound from the Config section; ImagesPath is the image root.
 */
namespace WebApiTowaryImages.Models
{
    public class ConfigModel
    {
        public string ImagesPath { get; set; }
    }
}
