// A short story for tests/StageTests.cs, read by the Director on the Stage: two actors on either side,
// a pause tag on a speaker line, a change of side through the observed <ACTOR>_DISPLAY_ON_RIGHT variable
// and a choice. Compiled with the inkjs package that stubs/Ink installs, from the repo root:
//   node stubs/Ink/node_modules/inkjs/bin/inkjs-compiler.js tests/Stories/StageTest.ink -o tests/Stories/StageTest.json

VAR ANN_DISPLAY_ON_RIGHT = true

-> MAIN

=== MAIN ===
# actors: BOB, ANN
# scenes: CAFE
# backgrounds: street, night
BOB
Hello there.
+ [>]
- ANN # pause: 2
We should go in.
+ [>]
- ~ ANN_DISPLAY_ON_RIGHT = false
BOB
Coffee or tea?
* [Coffee]
* [Tea]
- -> END

=== CAFE ===
# actors: BOB
# backgrounds: cafe
-> END

=== BOB_DATA ===
# actor_name: Bob
# avatar: bob_happy
# outfit: coat
# display_on_right: False
# bubble_background_color: 1, 1, 1, 1
# bubble_text_color: 0, 0, 0, 1
# bubble_fill_rate: 0
# bubble_type: Speech
-> END

=== ANN_DATA ===
# actor_name: Ann
# avatar: ann_smile
# outfit: dress
# display_on_right: True
# bubble_background_color: 0.2, 0.4, 0.6, 1
# bubble_text_color: 1, 1, 1, 1
# bubble_fill_rate: 4
# bubble_type: Thought
-> END
