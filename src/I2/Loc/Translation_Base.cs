/*
 * Declares shared localization types: term kinds, spreadsheet update modes, a request holding
 * source text with per-target results, and byte-sized auto-translation flags.
 */
using System;
using UnityEditor;
using UnityEngine;

namespace I2.Loc
{
	public enum eTermType { Text, Font, Texture, AudioClip, GameObject, Sprite, Material, Object }
	public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms }

	public struct TranslationRequest
	{
		public string Term;
		public string Text, LanguageCode;
		public string[] TargetLanguagesCode, Results;
	}

	[System.Flags]
	public enum TranslationFlag : byte
	{
		AutoTranslated_Normal = 1,
		AutoTranslated_Touch = 1 << 1,
		/// <summary>
		/// 0xFF sets all eight bits, so it includes both named flags.
		/// </summary>
		AutoTranslated_All = 0xFF,
	}
}
