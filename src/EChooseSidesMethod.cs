/*
 * How the sides of a game are chosen (GameParameters.chooseSidesMethod): the creator takes the USSR
 * or the US, random sides, or a bid. FIXED is how the join screen shows either of the first two.
 */
public enum EChooseSidesMethod
{
	CREATORUSSR		= 0,
	CREATORUS		= 1,
	RANDOM			= 2,
	BID				= 3,
	FIXED			= 4,
}
