namespace torrelio.ui.mazemilitia
{
	/// <summary>The bonuses a customisable item gives its wearer in a match.</summary>
	public enum ItemFunctions
	{
		ppDamMinus,
		headDamMinus,
		extraMedkit,
		extraGrenades,
		healthPlus,
		armourHealthPlus,
		extraC4,
		damageMinus,
		speedPlus,
		headDamMinusAfterKill,
		healthAddPerKill,
		damageMinusAfterKill
	}
}
