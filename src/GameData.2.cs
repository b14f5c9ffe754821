/*
 * Declares two enums, TRANSTION_TYPE and GAME_LEVEL, with two values each.
 */
using UnityEngine;

public enum TRANSTION_TYPE { LEVEL_UP, FAILED_AND_RESTART }
public enum GAME_LEVEL 	{ LEVEL_1, LEVEL_2 }
