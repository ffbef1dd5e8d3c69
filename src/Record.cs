using UnityEngine;
using System.IO;

/// <summary>
/// Save files in Application.persistentDataPath. The caller's writer or reader does the fields.
/// </summary>
public class Record {
	public delegate void RecordWriter(BinaryWriter writer);
	public delegate void RecordReader(BinaryReader reader);

	// Replaces the file name with what writer writes.
	public static void write(RecordWriter writer, string name) {
		using (BinaryWriter bw = new BinaryWriter(File.Create(Path.Combine(Application.persistentDataPath, name)))) {
			writer(bw);
		}
	}

	// With no file yet (first run), the defaults stay.
	public static void read(RecordReader reader, string name) {
		string path = Path.Combine(Application.persistentDataPath, name);
		if (!File.Exists(path)) {
			return;
		}
		using (BinaryReader br = new BinaryReader(File.OpenRead(path))) {
			reader(br);
		}
	}
}
