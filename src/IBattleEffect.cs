/*
 * Contract for a battle effect that is updated, played, terminated and placed at a Unity Vector2
 * position.
 */
using UnityEngine;

public interface IBattleEffect {
	void Update();
	void Play();
	void Term();
	void SetPos(Vector2 pos);
}
