#pragma warning disable 1591

namespace TelviRen.Android {

	[global::System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "13.2.1.111")]
	public partial class Resource {
		static Resource () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}

		public partial class Color {

			// aapt resource value: 0x7f060000
			public const int orange = 2131099648;

			// aapt resource value: 0x7f060001
			public const int white = 2131099649;

			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color() {
			}
		}

		public partial class Drawable {

			// aapt resource value: 0x7f080000
			public const int AppIcon = 2131230720;

			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable() {
			}
		}

		public partial class Id {

			// aapt resource value: 0x7f0b0000
			public const int webView1 = 2131427328;

			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id() {
			}
		}

		public partial class Layout {

			// aapt resource value: 0x7f0e0000
			public const int authdialoguewebview = 2131623936;

			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout() {
			}
		}
	}
}
#pragma warning restore 1591
