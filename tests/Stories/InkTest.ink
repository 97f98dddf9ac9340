// A short story for tests/InkTests.cs, written in the conventions the game reads: a MAIN knot whose tags
// list actors, child scenes and backgrounds, one <ACTOR>_DATA knot per actor, a line naming the speaker
// before each line of dialogue, ">" for a tap, ">>" after a blocking external function, "label~Tier" for a
// premium choice, and a variable <ACTOR>_AVATAR that the game observes.
// Compiled with the inkjs package that stubs/Ink installs (the build runs `npm ci` there), from the repo root:
//   node stubs/Ink/node_modules/inkjs/bin/inkjs-compiler.js tests/Stories/InkTest.ink -o tests/Stories/InkTest.json

EXTERNAL ChargeToll(tier)
EXTERNAL Transition(sceneName)
EXTERNAL CompleteStory()

VAR player_name = "Alex"
VAR BOB_AVATAR = "bob_happy"
VAR coffees = 0

-> MAIN

=== MAIN ===
# actors: BOB, ANN
# scenes: CAFE
# backgrounds: street
BOB
Hello, {player_name}. # speech
+ [>]
- ANN
We should go in. # thought # pause: 1
~ ChargeToll("Low")
+ [>>]
- BOB
Coffee or tea?
* [Coffee~Low]
    ~ BOB_AVATAR = "bob_grin"
    ~ coffees = coffees + 1
* [Tea]
- ~ Transition("CAFE")
~ CompleteStory()
-> END

=== CAFE ===
# actors: BOB
# backgrounds: cafe
-> END

=== BOB_DATA ===
# actor_name: Bob
# avatar: bob_happy
# bubble_type: speech
# bubble_fill_rate: 0.5
# bubble_text_color: 0, 0, 0, 1
# bubble_background_color: 1, 1, 1, 1
-> END

=== ANN_DATA ===
# actor_name: Ann
# avatar: ann_smile
# bubble_type: thought
# bubble_fill_rate: 1
# bubble_text_color: 1, 1, 1, 1
# bubble_background_color: 0.2, 0.4, 0.6, 1
-> END
