/*
 * Holds download-list metadata as a serializable object made of a format block, an asset block and
 * an array of per-file entries. Each part has its own ToString that prints labelled lines, and the
 * outer ToString joins them into one log-friendly text.
 */
using System;
using System.Linq;
using System.Text;
using Web;

/// <summary>
/// ダウンロードリストのメタデータ
/// </summary>
[Serializable]
public class DraraRenDownloadList
{
    /// <summary>
	/// 出力フォーマットの情報
    /// </summary>
    [Serializable]
	public struct FormatInfo
	{
		public string Name;
		public int Version;

		public override string ToString()
		{
			return string.Format(@"FormatInfo
Name {0}
Version {1}
",
				Name,
				Version
			);
		}
	}

    /// <summary>
	/// アセットの情報
	/// </summary>
    [Serializable]
	public struct AssetInfo
	{
		public string Name;
		public string Memo;
		public int Id;

		public override string ToString()
		{
			return string.Format(@"AssetInfo
Name {0}
Memo {1}
Id {2}", Name, Memo, Id);
		}
	}


    /// <summary>
	/// アセット一つの情報
	/// </summary>
    [Serializable]
	public struct FileInfo
	{
        [Serializable]
	    public class Extention
	    {
	        public AssetBundleProperty.FileType FileType;
	    }

		/// <summary>
		/// Parses Memo as JSON each time the property is read, with nothing cached, so each access
		/// builds a new Extention. Memo must hold a JSON object whose FileType field fits
		/// AssetBundleProperty.FileType.
		/// </summary>
		public Extention ExtentionFromMemo {
			get { return UnityEngine.JsonUtility.FromJson<Extention>(Memo); }
		}

		public string URL;
		public string FileName;
		public long FileSize;
		public string Memo;
		public string FileHash;
		public int Id;

		public override string ToString()
		{
			return string.Format(@"FileInfo
URL {0}
FileName {1}
FileSize {2}
Memo {3}
FileHash {4}
Id {5}",
			URL,
			FileName,
			FileSize,
			Memo,
			FileHash,
			Id
			);
		}
	}

    public FormatInfo Format;
    public AssetInfo Asset;
    public FileInfo[] File;

    public override string ToString()
    {
        var sb = new StringBuilder();
        sb.Append(Format.ToString());
        sb.Append(Asset.ToString());

        // Pairs each entry with its index so the blocks are labelled file[0], file[1] and so on.
        // File must not be null, or Select throws before anything is appended.
        foreach (var info in File.Select((x, i) => new {source = x, i = i}))
        {
            // The doubled braces print a literal { and }, so each entry appears as file[i]:{ ... }
            // over several lines.
            sb.AppendFormat("file[{0}]:{{\n{1}\n}}\n", info.i,
                info.source.ToString());
        }

        return sb.ToString();
    }
}
