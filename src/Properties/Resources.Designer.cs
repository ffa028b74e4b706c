namespace GDUSB1000.Properties {
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	public class Resources {

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources() {
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GDUSB1000.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		public static string MessWert {
			get {
				return ResourceManager.GetString("MessWert", resourceCulture);
			}
		}

		public static string MinMaxSpitzenWert {
			get {
				return ResourceManager.GetString("MinMaxSpitzenWert", resourceCulture);
			}
		}

		public static string MittelWert {
			get {
				return ResourceManager.GetString("MittelWert", resourceCulture);
			}
		}

		public static string PreTrigger {
			get {
				return ResourceManager.GetString("PreTrigger", resourceCulture);
			}
		}

		public static string SchwellWert1 {
			get {
				return ResourceManager.GetString("SchwellWert1", resourceCulture);
			}
		}

		public static string SchwellWert2 {
			get {
				return ResourceManager.GetString("SchwellWert2", resourceCulture);
			}
		}

		public static string SchwellWert3 {
			get {
				return ResourceManager.GetString("SchwellWert3", resourceCulture);
			}
		}

		public static string SchwellWert4 {
			get {
				return ResourceManager.GetString("SchwellWert4", resourceCulture);
			}
		}

		public static string SchwellWert5OderStoppZeit {
			get {
				return ResourceManager.GetString("SchwellWert5OderStoppZeit", resourceCulture);
			}
		}

		public static string StartBedingung {
			get {
				return ResourceManager.GetString("StartBedingung", resourceCulture);
			}
		}

		public static string StartSignal {
			get {
				return ResourceManager.GetString("StartSignal", resourceCulture);
			}
		}

		public static string StartSofort {
			get {
				return ResourceManager.GetString("StartSofort", resourceCulture);
			}
		}

		public static string StartWennWertGrößerGleichSchwellWert1 {
			get {
				return ResourceManager.GetString("StartWennWertGrößerGleichSchwellWert1", resourceCulture);
			}
		}

		public static string StartWennWertGrößerGleichSchwellWert1ODERWennWertKleinerGleichSchwellWert2 {
			get {
				return ResourceManager.GetString("StartWennWertGrößerGleichSchwellWert1ODERWennWertKleinerGleichSchwellWert2", resourceCulture);
			}
		}

		public static string StartWennWertKleinerGleichSchwellWert1ODERWennWertGrößerGleichSchwellWert2 {
			get {
				return ResourceManager.GetString("StartWennWertKleinerGleichSchwellWert1ODERWennWertGrößerGleichSchwellWert2", resourceCulture);
			}
		}

		public static string StartWennWertKleinerGleichSchwellWert2 {
			get {
				return ResourceManager.GetString("StartWennWertKleinerGleichSchwellWert2", resourceCulture);
			}
		}

		public static string StoppBedingung {
			get {
				return ResourceManager.GetString("StoppBedingung", resourceCulture);
			}
		}

		public static string StoppManuell {
			get {
				return ResourceManager.GetString("StoppManuell", resourceCulture);
			}
		}

		public static string StoppNachNSekunden {
			get {
				return ResourceManager.GetString("StoppNachNSekunden", resourceCulture);
			}
		}

		public static string StoppSignal {
			get {
				return ResourceManager.GetString("StoppSignal", resourceCulture);
			}
		}

		public static string StoppVerzögerung {
			get {
				return ResourceManager.GetString("StoppVerzögerung", resourceCulture);
			}
		}

		public static string StoppWennWertGrößerGleichSchwellWert3 {
			get {
				return ResourceManager.GetString("StoppWennWertGrößerGleichSchwellWert3", resourceCulture);
			}
		}

		public static string StoppWennWertGrößerGleichSchwellWert3ODERWennWertKleinerGleichSchwellWert4 {
			get {
				return ResourceManager.GetString("StoppWennWertGrößerGleichSchwellWert3ODERWennWertKleinerGleichSchwellWert4", resourceCulture);
			}
		}

		public static string StoppWennWertKleinerGleichSchwellWert3ODERWennWertGrößerGleichSchwellWert4 {
			get {
				return ResourceManager.GetString("StoppWennWertKleinerGleichSchwellWert3ODERWennWertGrößerGleichSchwellWert4", resourceCulture);
			}
		}

		public static string StoppWennWertKleinerGleichSchwellWert4 {
			get {
				return ResourceManager.GetString("StoppWennWertKleinerGleichSchwellWert4", resourceCulture);
			}
		}
	}
}
