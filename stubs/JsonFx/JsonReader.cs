// Stand-in for JsonFx (not served by NuGet): the one call the scripts make, handed on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json {
	public class JsonReader {
		public static T Deserialize<T>(string value) {
			return JsonConvert.DeserializeObject<T>(value);
		}
	}
}
