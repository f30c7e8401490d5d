/*
 * Holds what the product page binds to: a list of ProductDetail entries, button labels and icons
 * for upload, saved projects and account actions, the page's commands, and the saved-project and
 * cart counts. ProductDetail describes one product row: its thumbnail, name, description, the path
 * it navigates to, and a trailing icon.
 */
namespace TelviRen.ViewModules
{
    using System.Collections.Generic;
    using System.Windows.Input;

    public class ProductPageViewModule : BaseViewModule
    {
        public List<ProductDetail> Products { get; set; }

        public string UploadButtonText { get; set; }
        public string UploadButtonIcon { get; set; }
        public string ToolbarIconSource { get; set; }
        public string UploadIconSource { get; set; }

        public string SavedProjectIconSource { get; set; }
        public string SavedProjectButtonText { get; set; }

        public string SavedProjectButtonIcon { get; set; }
        public string AccountActionText { get; set; }

        public ICommand ShowSavedProjectListCommand { get; set; }
        public ICommand LoadCartWebViewCommand { get; set; }
        public ICommand ItemSelectedCommand { get; set; }
        public ICommand AccountActionCommand { get; set; }
        public ICommand ShowUploadRequestWindowCommand { get; set; }
        public ICommand ResetLoadingPageCommand { get; set; }

        public int ProjectCount { get; set; }
        /// <summary>
        /// Derived from ProjectCount on every read: 0 gives false and 2 gives true.
        /// </summary>
        public bool HasProjects => ProjectCount > 0;
        public int CartCount { get; set; }
    }

    public class ProductDetail
    {
        public ProductDetail()
        {
        }

        /// <summary>
        /// Maps the arguments onto the properties: title to Name, imageName to ThumbnailPath and
        /// navUrl to PathToProduct. iconName defaults to the gray chevron icon when it is omitted.
        /// </summary>
        public ProductDetail(string title, string description, string imageName, string navUrl, string iconName = "ChevronGrayIcon.png")
        {
            this.Name = title;
            this.Description = description;
            this.ThumbnailPath = imageName;
            this.PathToProduct = navUrl;
            this.NextDarkIconPath = iconName;
        }

        public string ThumbnailPath { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string PathToProduct { get; set; }
        public string NextDarkIconPath { get; set; }
    }


}
