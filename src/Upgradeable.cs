/*
 * Base for stats that scale with an upgrade level.
 */
using UnityEngine;

public class Upgradeable
{
    protected int upgradeLevel;
    protected float coeficiente;

    public void upgrade(int pLevel, float pCoeficiente)
    {
        upgradeLevel = pLevel;
        coeficiente = pCoeficiente;
    }

    protected float upgradeFactor
    {
        // 1 + coeficiente * level: coeficiente 0.1 at level 2 gives 1.2; level 0 gives 1.
        get { return (1f+coeficiente*upgradeLevel); }
    }

    protected float maxUpgradeFactor
    {
        get { return (1f+coeficiente*Common.cMaxUpgrade); }
    }

    protected float nextUpgradeFactor
    {
        get { 
			int nextLvl;
			// At Common.cMaxUpgrade the next level stays the current one, so the factor stops
			// growing.
			if(upgradeLevel == Common.cMaxUpgrade)
				nextLvl = upgradeLevel;
			else
				nextLvl = upgradeLevel + 1;	
			return (1f+coeficiente*nextLvl);
		}
    }
}
