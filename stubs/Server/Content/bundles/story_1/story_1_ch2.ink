// Sample story "The Night Café", chapter 2 (sample content of the content server stand-in).
// Compile from the repository root with:
//   node stubs/Ink/node_modules/inkjs/bin/inkjs-compiler.js -o stubs/Server/Content/bundles/story_1/story_1_ch2.json stubs/Server/Content/bundles/story_1/story_1_ch2.ink

EXTERNAL InitializeSavedVariable(variableName, savedVariable)
EXTERNAL BroadcastChoicePresented(choiceGroupID)
EXTERNAL RequestPlayerAvatar(variableName, promptText)
EXTERNAL CompleteStory()

VAR player_name = "Sam"
VAR player_avatar = "me_avatar"

-> MAIN

=== MAIN ===
# actors: ALEX, ME
# backgrounds: bg_back_room
~ InitializeSavedVariable("player_name", "player_name")
ALEX
This is the back room, {player_name}.
ME #thought
It is full of old clocks, all stopped at midnight.
~ BroadcastChoicePresented(1)
* [Wind one of the clocks~Medium]
    ME
    Let us see what happens.
    ALEX
    The clock is ticking again. So is the café.
* [Leave them alone]
    ME
    I had better not touch anything.
- ALEX
Every regular has a portrait on the wall. Which one will be yours?
* [>]
- ~ RequestPlayerAvatar("player_avatar", "Pick your portrait")
* [>>]
- ALEX
Come back tomorrow night, {player_name}. There is more to see.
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

=== player_avatar_DATA ===
# avatar_options: me_avatar, alex_avatar
-> DONE
