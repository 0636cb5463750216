/*
 * Runs a battle scene as a state machine that advances once for each Update call. Start only
 * resets the state to INIT. The next Update then loads the background and three monsters and
 * begins a fade-in. Once the fade ends the battle runs until B is pressed. That starts a fade-out,
 * and when it finishes the scene tears itself down and calls GameCore.BattleEnd. Draw runs after
 * every state step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Rewired;

public class Battle {
	enum State {
		INIT,
		FADE_IN,
		FADE_IN_WAIT,
		BATTLE,
		FADE_OUT,
		EXIT
	}

	List<Monster> m_monsters;
	BgMap m_btl_bg;
	State m_state;

	void InitBG() {
		m_btl_bg = new BgMap();
		m_btl_bg.Load("map/btl_d05a",-1);
		// Blocks until the map has loaded, then positions it using the map's width and height,
		// with the x position taken 6 left of the centre.
		m_btl_bg.WaitLoad();
		m_btl_bg.SetPos(m_btl_bg.m_width/2-6,m_btl_bg.m_height/2,0,0);
	}

	void AddMonster(int no,int x,int y) {
		Monster mosnter = new Monster();
		mosnter.Load(no);
		mosnter.SetPos(x,y);
		m_monsters.Add(mosnter);
	}
	void InitMonster() {
		m_monsters = new List<Monster>();
		AddMonster(1,50,100);
		AddMonster(2,50,150);
		AddMonster(3,50,200);
	}

	public void Start(int opt) {
		m_state = State.INIT;
	}

	public void Term() {
		if (m_btl_bg!=null) {
			m_btl_bg.Term();
			m_btl_bg = null;
		}
		foreach(Monster e in m_monsters) {
			e.Term();
		}
		m_monsters = null;
	}

	/// <summary>
	/// Draws nothing until InitBG has created the background. After that, each monster is updated
	/// and drawn once per frame.
	/// </summary>
	private void Draw() {
		if (m_btl_bg!=null) {
			m_btl_bg.Draw(true);
			foreach(Monster e in m_monsters) {
				e.Update();
				e.Draw();
			}
		}
	}

	void BattleCtrl() {
		if (Input.GetKeyDown(KeyCode.B)) {
			m_state = State.FADE_OUT;
		}
	}

	public void Update() {
		switch(m_state) {
		case State.INIT:
			InitBG();
			InitMonster();
			GS.FadeIn(20);
			m_state = State.FADE_IN;
			break;
		case State.FADE_IN:
			if (GS.FadeIsEnd()) {
				m_state = State.BATTLE;
			}
			break;
		case State.BATTLE:
			BattleCtrl();
			break;
		case State.FADE_OUT:
			GS.FadeOut(20);
			m_state = State.EXIT;
			break;
		case State.EXIT:
			if (GS.FadeIsEnd()) {
				Term();
				GameCore.BattleEnd();
			}
			break;
		}
		// This still runs after Term in EXIT, but the background is null by then, so nothing is
		// drawn.
		Draw();
	}
}
