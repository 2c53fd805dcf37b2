/*
 * Categories for classifying text: Chinese, word-or-number, space, punctuation, or other.
 */
using UnityEngine;

public enum WordTextType
{
	WordTextType_Chinese,
	WordTextType_WordOrNumber,
	WordTextType_Space,
	WordTextType_Punctuation,
	WordTextType_Other,
}
