using UnityEngine;


/// <summary>
/// Different screen aspect resolution.
/// 16:9
/// 1334 x 750
/// 16:10,
/// 17:10,
/// 3:2, 
/// 960 x 640
/// 4:3,
/// 2048 x 1536
/// </summary> 
public enum ScreenAspect {
	/// <summary>
	/// Values are width over height, e.g. 1334 / 750 ≈ 1.78. Unknown covers any other ratio.
	/// </summary>
	SixteenToNine, 	// 1.7777777778
	SixteenToTen, 	// 1.6
	SeventeenToTen,	// 1.7
	ThreeToTwo,		// 1.5
	FourToThree,	// 1.3333333333
	Unknown
}
