/// <summary>
/// Twenty-three feats are numbered 1 to 23 with featVanity first, so default(FeatType), which is 0,
/// matches no member.
/// </summary>
public enum FeatType
{
	featVanity = 1,
	featPartialMischief,
	featPlentyMischief,
	featEnoughMischief,
	featTotalMischief,
	featLiquidCenter,
	featPastProspered,
	featInstruments,
	featBlockhead,
	featPunishment,
	featNeglect,
	featKindness,
	featBestWay,
	featHatcheth,
	featSwift,
	featInconvenience,
	featImpossible,
	featSeriousness,
	featHeart,
	featHead,
	featHand,
	featStevechievement,
	featDoorShut
}
