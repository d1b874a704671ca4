/*
 * Turns authored dialog text into rich text. It picks one random variant among "##"-separated
 * alternatives and turns literal backslash-n into line breaks. It then wraps *...* in bold and
 * _..._ in italic, and replaces "(words)EMOTE" groups with the words colored from an
 * emotion-to-hex table loaded lazily.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DialogTextParser
{
	private const string parse_bold="*";
	private const string parse_italic="_";
	private const string parse_rnd="##";

	/// <summary>
	/// Cached once extract returns non-null; a null result is retried on the next access.
	/// </summary>
	private static Dictionary<string, string> _colors;
	private static Dictionary<string, string> Colors{
		get{
			if(_colors==null){
				_colors=DataDialogEmotions.Instance?.extract();
			}
			return _colors;
		}
	}

	/// <summary>
	/// Returns "000000" for empty input or no table, null for an unknown emote (parseAction then
	/// keeps the words without color), else the hex string.
	/// </summary>
	private static string getColor(string emote){
		if(string.IsNullOrEmpty(emote)){
			Debug.LogWarning("given emotion is empty/null");
			return "000000";
		}
		if(Colors==null){
			Debug.LogWarning("can't extract colors yet, instance not present");
			return "000000";
		}
		// Table keys are matched in lowercase, so "ANGRY" looks up "angry".
		emote=emote.ToLower();
		if (!Colors.ContainsKey(emote)){
			Debug.LogWarning("no emote for value (" +emote.Length+"): "+ emote);
			return null;
		}
		return Colors[emote];
	}

	private static string selectLine(string source){
		if(!source.Contains(parse_rnd)){
			return source;
		}
		// "Hi##Hello" gives two variants; the int Random.Range excludes its max, so each index is
		// reachable.
		string[] lines=source.Split(parse_rnd);
		return lines[UnityEngine.Random.Range(0,lines.Length)];
	}

	public static string parseLine(string source){
		if(string.IsNullOrEmpty(source)){
			Debug.LogError("can't parse empty/null string");
			return null;
		}
		// Text under two visible characters skips every step, variant selection included.
		if(source.Trim().Length<2){
			return source;
		}
		if(source.Contains(parse_rnd)){
			source = selectLine(source);
		}
		// Order: newlines, then bold, then italic, then emote colors.
		return parseAction(parseFormating(parseFormating(parseNewLines(source),parse_bold,"b"),parse_italic,"i"));
	}

	private static string parseFormating(string source, string pattern, string tag){
		var rich="<"+tag+">";
		var close="</"+tag+">";
		if(!source.Contains(pattern)){
			return source;
		}
		int cur=0;
		// Caps loop iterations so malformed input cannot spin forever.
		int guard=999;
		while(cur<source.Length && guard > 0){
			guard--;
			int open=source.IndexOf(pattern,cur);
			if(open<0){
				cur=source.Length;
			}else{
				// "a *b* c" becomes "a <b>b</b> c"; an unclosed marker still opens a tag with no
				// closing one.
				source=source.Remove(open, 1);
				source=source.Insert(open, rich);
				int end=source.IndexOf(pattern,open+1);
				if(end<0){
					Debug.LogWarning("parser /? missing closing pattern symbol : "+pattern);
					Debug.LogWarning(" > source:"+source);
					cur=source.Length;
				}else{
					source=source.Remove(end, 1);
					source=source.Insert(end, close);
					cur=(end+close.Length);
				}
			}
		}
		return source;
	}

	private static string parseAction(string source){
		var src=source;
		int cur=0;
		int guard=200;
		while(cur<source.Length && guard>0){
			guard--;
			int first=source.IndexOf("(",cur);
			if(first<0){
				cur=source.Length;
			}else{
				int end=source.IndexOf(")",first+1);
				if(end<0){
					break;
				}

				// Collects the run of uppercase letters right after ')': "(hello)ANGRY!" gives
				// speakings "hello", colorRead "ANGRY", catched "(hello)ANGRY".
				int after=end;
				do{
					after++;
				}while((after<source.Length) && (Char.IsLetter(source[after]) && Char.IsUpper(source[after])));
				string speakings=source.Substring(first+1, end-first-1);
				string colorRead=source.Substring(end+1, after-end-1);
				string catched=source.Substring(first, after-first);
				
				// Parentheses followed by no uppercase word stay untouched, and the scan resumes
				// after ')'.
				if(string.IsNullOrEmpty(colorRead)){
					Debug.LogWarning("empty action from source:"+src);
					cur=end+1;
				}else{
					string color=getColor(colorRead);
					if(color!=null){
						string changed= "<color=#"+color+">"+speakings+"</color>";
						// Replace swaps every identical occurrence, not only this one.
						source=source.Replace(catched, changed);
						cur=(first+changed.Length);
					}else{
						source=source.Replace(catched, speakings);
						cur=(first+speakings.Length+1);
					}
				}
			}
		}
		return source;
	}

	private static string parseNewLines(string source){
		// Matches the two characters backslash and n typed in the source text, not an actual
		// newline.
		return source.Replace("\\n", Environment.NewLine);
	}
}
