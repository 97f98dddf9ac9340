/*
 * A debug hook that finds the scene's Director on Start and, when Complete is called, ends the
 * current chapter through it.
 */
using StoryCore.Component;
using UnityCore;
using UnityEngine;

namespace StoryCore.Component.Debuggers
{
  public class CompleteChapterNow : UnityCoreBehaviour {
    Director director;

    void Start() {
      director = FindObjectOfType<Director>();
    }

    public void Complete() {
      director.CompleteStory();
    }
  }
}
