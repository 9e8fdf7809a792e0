using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using Web;

public static class MapColorTypeEx
{
	/// <summary>
	/// マップの配色の一覧
	/// </summary>
	// 道	ff c8 61 #ffc861
	// 検索バー（大）	78 68 54 #786854
	// 背景	fA e5 B0 #faE5b0
	// 検索バー（小）	78 68 54 #786854
	// 水域	82 47 47 #824747
	// ラベル	64 5D 54 #645D54
	// 公園	8B 9A 7D #8B9A7D
	// 住宅地	B1 C4 AF #B1C4AF
	// 建物	41 8a 61 #418A61
	// 文字	BC B2 8B #BCB28B
	// 駐車場	fA e5 B0 #faE5b0
	// 商業地	8B 9A 7D #8B9A7D
	// 工業地	EA D5 A0 #EAD5A0
	public static readonly Color32[] mapColorList_ = new Color32[]
	{
		new Color32(0xff, 0xc8, 0x61, 0xff),
		new Color32(0x78, 0x68, 0x54, 0xff),
		new Color32(0xfa, 0xe5, 0xb0, 0xff),
		new Color32(0x78, 0x68, 0x54, 0xff),
		new Color32(0x82, 0x47, 0x47, 0xff),
		new Color32(0x64, 0x5D, 0x54, 0xff),
		new Color32(0x8b, 0x9a, 0x7d, 0xff),
		new Color32(0xb1, 0xc4, 0xaf, 0xff),
		new Color32(0x41, 0x8a, 0x61, 0xff),
		new Color32(0xbc, 0xb2, 0x8b, 0xff),
		new Color32(0xfa, 0xe5, 0xb0, 0xff),
		new Color32(0x8b, 0x9a, 0x7d, 0xff),
		new Color32(0xea, 0xd5, 0xa0, 0xff)
	};
	
	/// <summary>
	/// 列挙型を色に変換するテーブル
	/// </summary>
	public static readonly Dictionary<MapColorType, Color32> mapColorTable_ = new Dictionary<MapColorType, Color32>()
	{
		{ MapColorType.BackGround,	new Color32(0x00, 0xff, 0x00, 0xff) },
		{ MapColorType.Unknown,		new Color32(0x00, 0x00, 0x00, 0xff) },

		{ MapColorType.Str00Small,	mapColorList_[0]	},
		{ MapColorType.Str01,		mapColorList_[1]	},

		{ MapColorType.Str02,		mapColorList_[2]	},
		{ MapColorType.Str03,		mapColorList_[3]	},
		{ MapColorType.Str04,		mapColorList_[4]	},
		{ MapColorType.Str05,		mapColorList_[5]	},
		{ MapColorType.Str06,		mapColorList_[6]	},
		{ MapColorType.Str07,		mapColorList_[7]	},
		{ MapColorType.Str08,		mapColorList_[8]	},
		{ MapColorType.Str09,		mapColorList_[9]	},
		{ MapColorType.Str10,		mapColorList_[10]	},
		{ MapColorType.Str11,		mapColorList_[11]	},
		{ MapColorType.Str12,		mapColorList_[12]	},
		{ MapColorType.Str13,		mapColorList_[1]	},
		{ MapColorType.Str14,		mapColorList_[1]	},
		{ MapColorType.Str15,		mapColorList_[2]	},
		{ MapColorType.Str16,		mapColorList_[12]	}
	};

	public static void CHECK()
	{
		var colorCheck = mapColorList_.Where(
			x => false == mapColorTable_.Any(
				y => Color32Ex.Equal24(y.Value, x)
			)
		);

		foreach (var c in colorCheck)
		{
#if UNITY_EDITOR
			"使われていない色".ConditionalLogInstance("error");
			"{0}".ConditionalLogFormat(c);
#endif
		}

		var mapColorTableCheck = mapColorTable_.Where(
			x => MapColorType.None != x.Key
			&&   MapColorType.Unknown != x.Key
			&& ! mapColorList_.Any(
					y => Color32Ex.Equal24(y, x.Value)
				)
		);

		foreach (var c in mapColorTableCheck)
		{
#if UNITY_EDITOR
			"存在しない色".ConditionalLogInstance("error");
			"{0}, {1}".ConditionalLogFormat(c.Key, c.Value);
#endif
		}

		for (var i = 0; i < mapColorList_.Length; ++i)
		{
#if UNITY_EDITOR
			"Color".ConditionalLogInstance();
			"{0}".ConditionalLogFormat(mapColorList_[i]);
#endif
		}
	}

	public static bool IsOtherType(this MapColorType self)
	{
        return self == MapColorType.Other ;
	}
}
