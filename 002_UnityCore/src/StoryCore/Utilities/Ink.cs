/*
 * Helpers for Ink stories. ParseMetaTags turns the tags at a knot path into lists of parameters,
 * keyed by the integer values of a set of constant fields. Every given field gets an entry, which
 * stays empty when no tag matches it. Two extension methods detect a single choice whose text is a
 * marker.
 */
using System.Collections.Generic;

using Ink.Runtime;

using UnityCore;

using gs.log;

namespace StoryCore.Utilities {
    public static class Ink {
        public static Dictionary<int, List<string>> ParseMetaTags(System.Type type, string knotPath, Story story) {
            // Takes the public static fields of the type, including inherited ones, so a class of
            // integer constants supplies both the tag names and the keys.
            return ParseMetaTags(type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy), knotPath, story);
        }

		public static Dictionary<int, List<string>> ParseMetaTags(System.Reflection.FieldInfo[] tagTypes, string knotPath, Story story) {
            Dictionary<int, List<string>> returnData = new Dictionary<int, List<string>>();
		
            List<string> tags =  story.TagsForContentAtPath (knotPath);
            foreach (System.Reflection.FieldInfo tagType in tagTypes) {
                returnData.Add (System.Convert.ToInt32 (tagType.GetRawConstantValue ()), new List<string> ());
            }
			if(tags != null) {
				tags.ForEach(delegate(string tag) {
	                string[] pieces = tag.Split(':');
	                if (pieces.Length > 1) {
	                    try {
	                        // A tag "speaker: a, b" matches the field whose lowercased name equals
	                        // "speaker", and adds "a" and "b" under that field's value. Text after
	                        // a second colon is dropped. If Single finds no match or several
	                        // matches, it throws; the exception is logged and the tag is skipped.
	                        int key = System.Convert.ToInt32(System.Linq.Enumerable.Single<System.Reflection.FieldInfo>(tagTypes,
	                            tagType => tagType.Name.ToLower() == pieces[0].Trim()).GetRawConstantValue());
	                        List<string> listParameters = System.Linq.Enumerable.ToList<string>(
	                            System.Linq.Enumerable.Select<string,string>(pieces[1].Split(','), x => x.Trim()));
	                        returnData[key].AddRange(listParameters);
	                    }
	                    catch (System.Exception e) {
							GlobalState.GetLogger (story.GetType ()).Debug("Invalid tag: {0} /'{1}/'", e, tag);
	                    }
	                }
	            });
			}
            return returnData;
		}

        public static bool WaitingForTap(this Story story) {
            return WaitingForSpecialChoice (story, ">");
        }
        
        public static bool WaitingForBlockingFunction(this Story story) {
            return WaitingForSpecialChoice (story, ">>");
        }

        private static bool WaitingForSpecialChoice(Story story, string choiceText) {
            // True only when exactly one choice is offered and its text equals the marker exactly.
            return story.currentChoices.Count == 1 && story.currentChoices [0].text == choiceText;
        }
    }
}
