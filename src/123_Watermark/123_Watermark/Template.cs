/*
 * Holds a cover image path and a project file path, stored as given.
 */
namespace Watermark
{
    public class Template
    {
        public string CoverImage;
        public string ProjectFile;

        public Template(string CoverImage, string ProjectFile)
        {
            this.CoverImage = CoverImage;
            this.ProjectFile = ProjectFile;
        }
    }
}
