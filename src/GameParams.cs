/*
 * Refill pricing: an in-app purchase flag and a diamond cost, 10 by default.
 */
using System;

[Serializable]
public class GameParams
{
	public bool refillCostByIAP = false;
	public int refillCostInDiamonds = 10;
}
