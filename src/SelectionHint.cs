/*
 * Defines ushort codes in the 0xA000–0xA0FF range, grouped by the second hex digit from the right
 * (0xA01x, 0xA02x, 0xA03x and so on); the class holds only these constants and has no behaviour.
 */
using UnityEngine;

/// <summary>
/// Every code shares the high byte 0xA0, so the low byte alone tells two codes apart; a new
/// constant must pick a low byte not already taken.
/// </summary>
public class SelectionHint
{
	/// <summary>
	/// The lowest value in the range; the next two codes sit directly above it before the first
	/// group starts at 0xA010.
	/// </summary>
	public const ushort NONE							= 0xA000;
	public const ushort CANCEL							= 0xA001;
	public const ushort END_TURN						= 0xA002;

	public const ushort PLAY_EVENT_CARD					= 0xA010;
	public const ushort PLAY_SCORING_CARD				= 0xA011;
	public const ushort PLAY_EVENT_CARD_OPPONENT		= 0xA012;
	public const ushort PLAY_EVENT_CARD_REVEALED		= 0xA013;
	public const ushort PLAY_EVENT_CARD_INTERVENTION	= 0xA014;

	public const ushort SELECT_HEADLINE_EVENT			= 0xA020;
	public const ushort SELECT_PLAY_EVENT				= 0xA021;
	public const ushort SELECT_RESOLVE_OPPONENT_EVENT	= 0xA022;
	public const ushort SELECT_CARD_TO_GIVE				= 0xA023;
	public const ushort ADD_CARD_TO_HAND				= 0xA024;

	public const ushort SELECT_OPERATIONS_INFLUENCE		= 0xA030;
	public const ushort OPERATIONS_INFLUENCE_COUNTRY	= 0xA031;
	public const ushort PLACE_INFLUENCE_COUNTRY			= 0xA032;
	public const ushort REMOVE_OPPONENT_INFLUENCE_COUNTRY= 0xA033;
	public const ushort RELOCATE_INFLUENCE_FROM_COUNTRY	= 0xA034;
	public const ushort RELOCATE_INFLUENCE_TO_COUNTRY	= 0xA035;
	public const ushort MATCH_INFLUENCE_COUNTRY			= 0xA036;
	public const ushort DOUBLE_INFLUENCE_COUNTRY		= 0xA037;
	public const ushort REMOVE_OWN_INFLUENCE_COUNTRY	= 0xA038;

	public const ushort SELECT_OPERATIONS_REALIGNMENT	= 0xA040;
	public const ushort SELECT_REALIGNMENT_COUNTRY		= 0xA041;

	public const ushort SELECT_OPERATIONS_COUP			= 0xA050;
	public const ushort SELECT_COUP_COUNTRY				= 0xA051;
	public const ushort SELECT_WAR_COUNTRY				= 0xA052;
	public const ushort SELECT_COUP_ACCEPT				= 0xA053;
	public const ushort SELECT_COUP_REROLL				= 0xA054;

	public const ushort SELECT_SPACE_RACE				= 0xA060;

	/// <summary>
	/// The last hex digit equals the number in the name, e.g. SELECT_DEFCON_3 = 0xA073, so the
	/// level is the value minus 0xA070; no constant uses 0xA070 itself.
	/// </summary>
	public const ushort SELECT_DEFCON_1					= 0xA071;
	public const ushort SELECT_DEFCON_2					= 0xA072;
	public const ushort SELECT_DEFCON_3					= 0xA073;
	public const ushort SELECT_DEFCON_4					= 0xA074;
	public const ushort SELECT_DEFCON_5					= 0xA075;

	public const ushort SELECT_REGION					= 0xA080;
	/// <summary>
	/// The six region codes count up from 1 after the base SELECT_REGION code at 0xA080, e.g.
	/// SELECT_REGION_AFRICA = 0xA084.
	/// </summary>
	public const ushort SELECT_REGION_EUROPE			= 0xA081;
	public const ushort SELECT_REGION_ASIA				= 0xA082;
	public const ushort SELECT_REGION_MIDDLE_EAST		= 0xA083;
	public const ushort SELECT_REGION_AFRICA			= 0xA084;
	public const ushort SELECT_REGION_CENTRAL_AMERICA	= 0xA085;
	public const ushort SELECT_REGION_SOUTH_AMERICA		= 0xA086;

	public const ushort PUT_DISCARD_IN_HAND				= 0xA090;
	public const ushort DISCARD_CARD_FROM_HAND			= 0xA091;
	public const ushort DISCARD_CARD_FROM_OPP_HAND		= 0xA092;
	public const ushort DISCARD_CARD_FROM_DRAW_PILE		= 0xA093;
	public const ushort DISCARD_CARD_FOR_TRAP			= 0xA094;
	/// <summary>
	/// This group skips from 0xA094 to 0xA09A, so 0xA095 through 0xA099 are unassigned in this
	/// class.
	/// </summary>
	public const ushort DISCARD_CARD_FOR_TRAP_NEW		= 0xA09A;
	public const ushort PLAY_SCORING_CARD_FOR_TRAP		= 0xA09B;
	public const ushort SKIP_ACTION_ROUND_FOR_TRAP		= 0xA09C;

	public const ushort TRAP_INTERFACE					= 0xA09F;

	public const ushort CHOOSE_EFFECT					= 0xA0A0;
	public const ushort COPY_EFFECT						= 0xA0A1;
	public const ushort USE_ABILITY						= 0xA0AA;

	public const ushort SELECT_BIDFORSIDES				= 0xA0B0;
	public const ushort SELECT_STATECRAFT_CARD			= 0xA0B2;

	public const ushort YES					= 0xA0F0;
	public const ushort NO					= 0xA0F1;

	/// <summary>
	/// 0xA0FF is the highest value any constant here uses.
	/// </summary>
	public const ushort SPECIAL_CARD_INTERFACE				= 0xA0FF;
}
