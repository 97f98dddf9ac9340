// Sample story "The Night Café", chapter 1 (sample content of the content server stand-in).
// Compile from the repository root with:
//   node stubs/Ink/node_modules/inkjs/bin/inkjs-compiler.js -o stubs/Server/Content/bundles/story_1/story_1_ch1.json stubs/Server/Content/bundles/story_1/story_1_ch1.ink

EXTERNAL BroadcastChoicePresented(choiceGroupID)
EXTERNAL RequestPlayerInput(variableName, promptText)
EXTERNAL ChargeToll(tier)
EXTERNAL CompleteStory()

VAR player_name = "Sam"
VAR ordered_cake = false

-> MAIN

=== MAIN ===
# actors: ALEX, ME
# backgrounds: bg_cafe
ALEX
Welcome to the Night Café. We only open after midnight.
ME #thought
A café that opens at midnight? Strange.
ALEX
I don't think we've met. What should I call you?
* [>]
- ~ RequestPlayerInput("player_name", "What is your name?")
* [>>]
- ME
I'm {player_name}.
ALEX
Nice to meet you, {player_name}. What can I get you?
~ BroadcastChoicePresented(1)
* [Just a coffee, please.]
    ALEX
    One coffee, coming right up.
* [The midnight cake~Low]
    ~ ordered_cake = true
    ALEX
    Good choice. Nobody has ordered it in years.
- ME #thought
Everyone here keeps looking at the back door.
~ BroadcastChoicePresented(2)
* [Ask about the door]
    ME
    What is behind that door?
* [Drink quietly]
    ME
    I will just enjoy this.
    ALEX
    You keep looking at the back door, though.
- ALEX
The back room is for regulars only. Regulars pay their way.
* [>]
- ~ ChargeToll("Low")
* [>>]
- ALEX
But for you I will make an exception tonight.
ME
Then lead the way.
* [>]
- ~ CompleteStory()
-> END

=== ALEX_DATA ===
# actor_name: Alex
# avatar: alex_avatar
# outfit: barista
# display_on_right: False
# bubble_background_color: 1, 1, 1, 1
# bubble_text_color: 0, 0, 0, 1
# bubble_fill_rate: 40
# bubble_type: Speech
-> DONE

=== ME_DATA ===
# actor_name: You
# avatar: me_avatar
# outfit: casual
# display_on_right: True
# bubble_background_color: 0.2, 0.4, 0.8, 1
# bubble_text_color: 1, 1, 1, 1
# bubble_fill_rate: 40
# bubble_type: Speech
-> DONE
