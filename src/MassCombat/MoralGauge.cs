/*
 * Shows both sides' morale as bar widths and each side's tactic timer as an icon. Initialize
 * builds an empty parent object with four children at fixed local positions, and it must run
 * before Update or any setter. The morale setters only store a target ratio; each Update call
 * moves the displayed width toward that target by at most 0.02, so a fall from full to half takes
 * 25 calls.
 */
using UnityEngine;

namespace MassCombat
{
	/// <summary>
	///モラールゲージ：両軍の士気（現在値／開始時の値）をゲージの長さで、作戦タイマーをアイコンで示す。
	///m_obj の子 "player" / "enemy" の横スケールがゲージ、"timer0" / "timer1" がタイマーアイコン。
	/// </summary>
	internal class MoralGauge
	{
		public GameObject m_obj;

		Transform m_player;
		Transform m_enemy;
		GameObject[] m_timer = new GameObject[2];
		float m_player_rate;
		float m_enemy_rate;
		float m_player_disp;
		float m_enemy_disp;

		const float GAUGE_SPEED = 0.02f;	// 1フレームあたりの表示の追従量

		public void Initialize()
		{
			m_obj = new GameObject("mc_moral_gauge");
			m_player = AddChild("player", 240f);
			m_enemy = AddChild("enemy", -240f);
			for (int i = 0; i < m_timer.Length; i++)
			{
				m_timer[i] = AddChild("timer" + i, i == 0 ? 420f : -420f).gameObject;
				m_timer[i].SetActive(false);
			}
			// All four rates start at 1, so both bars begin full and Update does not animate them
			// at the start.
			m_player_rate = m_enemy_rate = m_player_disp = m_enemy_disp = 1f;
			Update();
		}

		Transform AddChild(string name, float x)
		{
			GameObject obj = new GameObject(name);
			obj.transform.SetParent(m_obj.transform, false);
			obj.transform.localPosition = new Vector3(x, 250f, 0f);
			return obj.transform;
		}

		public void Release()
		{
			if (m_obj != null)
			{
				Object.Destroy(m_obj);
				m_obj = null;
			}
		}

		// 表示中のゲージを目標の値へ少しずつ近づける
		public void Update()
		{
			m_player_disp = Mathf.MoveTowards(m_player_disp, m_player_rate, GAUGE_SPEED);
			m_enemy_disp = Mathf.MoveTowards(m_enemy_disp, m_enemy_rate, GAUGE_SPEED);
			m_player.localScale = new Vector3(m_player_disp, 1f, 1f);
			m_enemy.localScale = new Vector3(m_enemy_disp, 1f, 1f);
		}

		public void SetPlayerMoral(int value, int max)
		{
			m_player_rate = Rate(value, max);
		}

		public void SetEnemyMoral(int value, int max)
		{
			m_enemy_rate = Rate(value, max);
		}

		static float Rate(int value, int max)
		{
			// A max of 0 or less is treated as 1, and the ratio is clamped, so 150 out of 100
			// shows as 1.
			return Mathf.Clamp01((float)value / Mathf.Max(max, 1));
		}

		// side 0:自軍 1:敵軍　count 0 で消える。bomb は爆弾タイマー
		public void SetTimerIcon(int side, int count, bool bomb)
		{
			m_timer[side].SetActive(count > 0);
			// The state is held in the object name, so side 1 with count 3 and bomb set becomes
			// "bomb1_3"; the name is set even while the icon is hidden.
			m_timer[side].name = (bomb ? "bomb" : "timer") + side + "_" + count;
		}
	}
}
