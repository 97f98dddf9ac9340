// A short story for tests/ReadingTests.cs: RequestPlayerAvatar offers the sprites that the avatar_options tag
// of the variable's <var>_DATA knot lists (here the sample story's avatars). Compiled with the inkjs package
// that stubs/Ink installs, from the repo root:
//   node stubs/Ink/node_modules/inkjs/bin/inkjs-compiler.js tests/Stories/AvatarTest.ink -o tests/Stories/AvatarTest.json

EXTERNAL RequestPlayerAvatar(variableName, promptText)

VAR player_avatar = "me_avatar"

-> MAIN

=== MAIN ===
# actors: ME
# backgrounds: bg_cafe
ME
Who am I tonight?
* [>]
- ~ RequestPlayerAvatar("player_avatar", "Pick your look")
* [>>]
- ME
That is me.
-> END

=== ME_DATA ===
# actor_name: You
# avatar: me_avatar
# display_on_right: True
# bubble_background_color: 0.2, 0.4, 0.8, 1
# bubble_text_color: 1, 1, 1, 1
# bubble_fill_rate: 40
# bubble_type: Speech
-> DONE

=== player_avatar_DATA ===
# avatar_options: me_avatar, alex_avatar
-> DONE
