/*
 * Lists the images that Scenes gives, through Skin, to each ImageExtension component.
 */
namespace Scrpts
{
    public enum ImageType
    {
        Fields,
        MenuBackground,
        GameBackground,
        GameGridBackground
    }
}
