/*
 * Exposes one hundred debug switches, flg0_ through flg99_, as inspector-editable booleans on a
 * singleton MonoBehaviour. Each switch is published as a static read-only property, Flg0 through
 * Flg99, so any code can test it without holding a reference. Every getter applies the same
 * three-step rule. First, the compile-time master constant can force false. Second, when the
 * IsValid check inherited from SingletonBehaviour fails, the getter falls back to true. Otherwise
 * it returns the serialized field on Instance. BIND attaches the component to a GameObject when
 * IsValid does not hold, and returns the component to use either way.
 */
using UnityEngine;

/// <summary>
/// Deriving from SingletonBehaviour&lt;CommonDebugFlgs&gt; supplies the static IsValid and Instance
/// members that every getter below depends on. The getters read private instance fields through
/// Instance, so they reflect only the inspector values on the object that Instance returns.
/// </summary>
public class CommonDebugFlgs : SingletonBehaviour<CommonDebugFlgs>
{
	/// <summary>
	/// Master switch shared by all getters. As a const, its value is fixed at compile time and
	/// cannot be changed in the inspector or at runtime. With it at true, the first check in each
	/// getter never returns. Setting it to false makes all hundred properties report false whatever
	/// the serialized fields hold, including when IsValid is false.
	/// </summary>
	const  bool flgAll_ = true;
	/// <summary>
	/// SerializeField lets Unity show and save these private fields in the inspector. The false
	/// initializers are only defaults, so the runtime value is whatever was saved on the scene or
	/// prefab instance. Each field flgN_ is read only by the property FlgN with the same number, so
	/// adding a switch means adding both a field and a matching getter.
	/// </summary>
	[SerializeField] bool flg0_ = false; 
	[SerializeField] bool flg1_ = false;
	[SerializeField] bool flg2_ = false;
	[SerializeField] bool flg3_ = false;
	[SerializeField] bool flg4_ = false;
	[SerializeField] bool flg5_ = false;
	[SerializeField] bool flg6_ = false;
	[SerializeField] bool flg7_ = false;
	[SerializeField] bool flg8_ = false;
	[SerializeField] bool flg9_ = false;
	[SerializeField] bool flg10_ = false;
	[SerializeField] bool flg11_ = false;
	[SerializeField] bool flg12_ = false;
	[SerializeField] bool flg13_ = false;
	[SerializeField] bool flg14_ = false;
	[SerializeField] bool flg15_ = false;
	[SerializeField] bool flg16_ = false;
	[SerializeField] bool flg17_ = false;
	[SerializeField] bool flg18_ = false;
	[SerializeField] bool flg19_ = false;
	[SerializeField] bool flg20_ = false;
	[SerializeField] bool flg21_ = false;
	[SerializeField] bool flg22_ = false;
	[SerializeField] bool flg23_ = false;
	[SerializeField] bool flg24_ = false;
	[SerializeField] bool flg25_ = false;
	[SerializeField] bool flg26_ = false;
	[SerializeField] bool flg27_ = false;
	[SerializeField] bool flg28_ = false;
	[SerializeField] bool flg29_ = false;
	[SerializeField] bool flg30_ = false;
	[SerializeField] bool flg31_ = false;
	[SerializeField] bool flg32_ = false;
	[SerializeField] bool flg33_ = false;
	[SerializeField] bool flg34_ = false;
	[SerializeField] bool flg35_ = false;
	[SerializeField] bool flg36_ = false;
	[SerializeField] bool flg37_ = false;
	[SerializeField] bool flg38_ = false;
	[SerializeField] bool flg39_ = false;
	[SerializeField] bool flg40_ = false;
	[SerializeField] bool flg41_ = false;
	[SerializeField] bool flg42_ = false;
	[SerializeField] bool flg43_ = false;
	[SerializeField] bool flg44_ = false;
	[SerializeField] bool flg45_ = false;
	[SerializeField] bool flg46_ = false;
	[SerializeField] bool flg47_ = false;
	[SerializeField] bool flg48_ = false;
	[SerializeField] bool flg49_ = false;
	[SerializeField] bool flg50_ = false;
	[SerializeField] bool flg51_ = false;
	[SerializeField] bool flg52_ = false;
	[SerializeField] bool flg53_ = false;
	[SerializeField] bool flg54_ = false;
	[SerializeField] bool flg55_ = false;
	[SerializeField] bool flg56_ = false;
	[SerializeField] bool flg57_ = false;
	[SerializeField] bool flg58_ = false;
	[SerializeField] bool flg59_ = false;
	[SerializeField] bool flg60_ = false;
	[SerializeField] bool flg61_ = false;
	[SerializeField] bool flg62_ = false;
	[SerializeField] bool flg63_ = false;
	[SerializeField] bool flg64_ = false;
	[SerializeField] bool flg65_ = false;
	[SerializeField] bool flg66_ = false;
	[SerializeField] bool flg67_ = false;
	[SerializeField] bool flg68_ = false;
	[SerializeField] bool flg69_ = false;
	[SerializeField] bool flg70_ = false;
	[SerializeField] bool flg71_ = false;
	[SerializeField] bool flg72_ = false;
	[SerializeField] bool flg73_ = false;
	[SerializeField] bool flg74_ = false;
	[SerializeField] bool flg75_ = false;
	[SerializeField] bool flg76_ = false;
	[SerializeField] bool flg77_ = false;
	[SerializeField] bool flg78_ = false;
	[SerializeField] bool flg79_ = false;
	[SerializeField] bool flg80_ = false;
	[SerializeField] bool flg81_ = false;
	[SerializeField] bool flg82_ = false;
	[SerializeField] bool flg83_ = false;
	[SerializeField] bool flg84_ = false;
	[SerializeField] bool flg85_ = false;
	[SerializeField] bool flg86_ = false;
	[SerializeField] bool flg87_ = false;
	[SerializeField] bool flg88_ = false;
	[SerializeField] bool flg89_ = false;
	[SerializeField] bool flg90_ = false;
	[SerializeField] bool flg91_ = false;
	[SerializeField] bool flg92_ = false;
	[SerializeField] bool flg93_ = false;
	[SerializeField] bool flg94_ = false;
	[SerializeField] bool flg95_ = false;
	[SerializeField] bool flg96_ = false;
	[SerializeField] bool flg97_ = false;
	[SerializeField] bool flg98_ = false;
	/// <summary>
	/// Last of the contiguous range flg0_ to flg99_. Nothing in this class looks the fields up by
	/// number at runtime, so the numbering exists only in the names and the hand-written getters.
	/// </summary>
	[SerializeField] bool flg99_ = false;

	/// <summary>
	/// Every FlgN getter below has this exact shape. Worked cases for Flg0: with flgAll_ true,
	/// IsValid true and flg0_ unticked, it returns false. With flgAll_ true and IsValid false, it
	/// returns true even though flg0_ defaults to false. Only with flgAll_ false does it return
	/// false unconditionally. Callers should therefore expect every switch to read as on whenever
	/// IsValid is false.
	/// </summary>
	public static bool Flg0
	{
		get
		{
			// Tested before IsValid, so turning the master constant off overrides the true
			// fallback below, and neither IsValid nor Instance is touched at all.
			if (flgAll_ == false) return false;
			// Fallback when IsValid is false: the getter answers true instead of reading any
			// field. The next line therefore runs only when IsValid has just reported true, and
			// the true fallback applies equally to every numbered switch.
			if (IsValid == false) return true;
			// A static property backed by instance data: the value comes from the serialized field
			// on whichever object Instance returns. Changing the tick box in the inspector during
			// play changes what the next read returns, because nothing here caches the result.
			return Instance.flg0_;
		}
	}
	/// <summary>
	/// Same three checks as Flg0, reading flg1_. A getter that pointed at the wrong field would
	/// silently mirror another switch, so the number in the property name and the field it returns
	/// must stay in step.
	/// </summary>
	public static bool Flg1
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg1_;
		}
	}
	public static bool Flg2
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg2_;
		}
	}
	public static bool Flg3
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg3_;
		}
	}
	public static bool Flg4
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg4_;
		}
	}
	public static bool Flg5
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg5_;
		}
	}
	public static bool Flg6
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg6_;
		}
	}
	public static bool Flg7
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg7_;
		}
	}
	public static bool Flg8
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg8_;
		}
	}
	public static bool Flg9
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg9_;
		}
	}
	public static bool Flg10
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg10_;
		}
	}
	public static bool Flg11
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg11_;
		}
	}
	public static bool Flg12
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg12_;
		}
	}
	public static bool Flg13
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg13_;
		}
	}
	public static bool Flg14
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg14_;
		}
	}
	public static bool Flg15
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg15_;
		}
	}
	public static bool Flg16
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg16_;
		}
	}
	public static bool Flg17
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg17_;
		}
	}
	public static bool Flg18
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg18_;
		}
	}
	public static bool Flg19
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg19_;
		}
	}
	public static bool Flg20
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg20_;
		}
	}
	public static bool Flg21
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg21_;
		}
	}
	public static bool Flg22
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg22_;
		}
	}
	public static bool Flg23
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg23_;
		}
	}
	public static bool Flg24
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg24_;
		}
	}
	public static bool Flg25
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg25_;
		}
	}
	public static bool Flg26
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg26_;
		}
	}
	public static bool Flg27
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg27_;
		}
	}
	public static bool Flg28
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg28_;
		}
	}
	public static bool Flg29
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg29_;
		}
	}
	public static bool Flg30
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg30_;
		}
	}
	public static bool Flg31
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg31_;
		}
	}
	public static bool Flg32
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg32_;
		}
	}
	public static bool Flg33
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg33_;
		}
	}
	public static bool Flg34
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg34_;
		}
	}
	public static bool Flg35
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg35_;
		}
	}
	public static bool Flg36
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg36_;
		}
	}
	public static bool Flg37
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg37_;
		}
	}
	public static bool Flg38
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg38_;
		}
	}
	public static bool Flg39
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg39_;
		}
	}
	public static bool Flg40
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg40_;
		}
	}
	public static bool Flg41
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg41_;
		}
	}
	public static bool Flg42
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg42_;
		}
	}
	public static bool Flg43
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg43_;
		}
	}
	public static bool Flg44
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg44_;
		}
	}
	public static bool Flg45
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg45_;
		}
	}
	public static bool Flg46
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg46_;
		}
	}
	public static bool Flg47
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg47_;
		}
	}
	public static bool Flg48
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg48_;
		}
	}
	public static bool Flg49
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg49_;
		}
	}
	/// <summary>
	/// From Flg0 through Flg99 the getters repeat the identical pattern. None has a setter, so code
	/// elsewhere can read the switches, but their values come only from the serialized fields
	/// edited in the inspector.
	/// </summary>
	public static bool Flg50
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg50_;
		}
	}
	public static bool Flg51
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg51_;
		}
	}
	public static bool Flg52
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg52_;
		}
	}
	public static bool Flg53
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg53_;
		}
	}
	public static bool Flg54
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg54_;
		}
	}
	public static bool Flg55
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg55_;
		}
	}
	public static bool Flg56
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg56_;
		}
	}
	public static bool Flg57
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg57_;
		}
	}
	public static bool Flg58
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg58_;
		}
	}
	public static bool Flg59
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg59_;
		}
	}
	public static bool Flg60
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg60_;
		}
	}
	public static bool Flg61
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg61_;
		}
	}
	public static bool Flg62
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg62_;
		}
	}
	public static bool Flg63
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg63_;
		}
	}
	public static bool Flg64
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg64_;
		}
	}
	public static bool Flg65
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg65_;
		}
	}
	public static bool Flg66
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg66_;
		}
	}
	public static bool Flg67
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg67_;
		}
	}
	public static bool Flg68
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg68_;
		}
	}
	public static bool Flg69
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg69_;
		}
	}
	public static bool Flg70
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg70_;
		}
	}
	public static bool Flg71
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg71_;
		}
	}
	public static bool Flg72
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg72_;
		}
	}
	public static bool Flg73
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg73_;
		}
	}
	public static bool Flg74
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg74_;
		}
	}
	public static bool Flg75
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg75_;
		}
	}
	public static bool Flg76
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg76_;
		}
	}
	public static bool Flg77
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg77_;
		}
	}
	public static bool Flg78
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg78_;
		}
	}
	public static bool Flg79
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg79_;
		}
	}
	public static bool Flg80
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg80_;
		}
	}
	public static bool Flg81
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg81_;
		}
	}
	public static bool Flg82
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg82_;
		}
	}
	public static bool Flg83
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg83_;
		}
	}
	public static bool Flg84
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg84_;
		}
	}
	public static bool Flg85
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg85_;
		}
	}
	public static bool Flg86
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg86_;
		}
	}
	public static bool Flg87
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg87_;
		}
	}
	public static bool Flg88
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg88_;
		}
	}
	public static bool Flg89
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg89_;
		}
	}
	public static bool Flg90
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg90_;
		}
	}
	public static bool Flg91
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg91_;
		}
	}
	public static bool Flg92
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg92_;
		}
	}
	public static bool Flg93
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg93_;
		}
	}
	public static bool Flg94
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg94_;
		}
	}
	public static bool Flg95
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg95_;
		}
	}
	public static bool Flg96
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg96_;
		}
	}
	public static bool Flg97
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg97_;
		}
	}
	public static bool Flg98
	{
		get
		{
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg98_;
		}
	}
	/// <summary>
	/// Flg99 is the last property. There is no lookup by index, so a switch beyond 99 needs a new
	/// serialized field and a new getter rather than a parameter.
	/// </summary>
	public static bool Flg99
	{
		get
		{
			// Even for the last switch, the master constant is checked first and IsValid second,
			// so the ordering rules traced for Flg0 hold here unchanged.
			if (flgAll_ == false) return false;
			if (IsValid == false) return true;
			return Instance.flg99_;
		}
	}
    /// <summary>
    /// Returns the component that holds the switches. When IsValid already holds, the existing
    /// Instance comes back and gameObject is not used. Otherwise a new CommonDebugFlgs is added to
    /// gameObject with all hundred fields at their false defaults, since nothing here copies values
    /// from another object.
    /// </summary>
    public static CommonDebugFlgs BIND(GameObject gameObject)
    {
        // Checking IsValid first means a call made while IsValid reports true adds no further
        // component to gameObject, and simply hands back the existing Instance.
        if (IsValid)
            return Instance;
        // The component added here starts with every field false. If the getters then read from it
        // through Instance instead of taking the IsValid fallback, every switch reads false until
        // ticked in the inspector or set on a saved instance.
        return gameObject.AddComponent<CommonDebugFlgs>();
    }
}
