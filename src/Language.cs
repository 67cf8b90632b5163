/*
 * Languages as enum values, numbered by declaration position, so English is 0.
 */
using UnityEngine;
public enum Language
{
	English, French, Italian, German, Spanish, Japanese, Chinese_Traditional, Chinese, Korean, Russian, Thai, Arabic, Brazilian_Portuguese
}
