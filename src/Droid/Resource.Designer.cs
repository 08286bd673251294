#pragma warning disable 1591

namespace DraveTo.Droid {
	
	
	/// <summary>
	///  Class containing all compiled resources.
	/// This class contains references to all application resources, and it is
	/// helpful for navigating them
	/// in code completion.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		public partial class Style {
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public class Xml {
			
			// aapt resource value: 0x7f070000
			public const int file_paths = 2131165184;

			// aapt resource value: 0x7f070001
			public const int network_security_config = 2131165185;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
