/*
 * Shows an animated trail of arrows along the hex path that creeps of one wave and sub-wave will
 * take from a start hex to the level's target cup hex. The constructor computes the path once,
 * turns each hex into a screen point and puts three arrow sprites at the first point. Each
 * process() call then moves a head point along those points, shifts the arrows one step every
 * fixed distance so they trail it, and restarts at the beginning after the last point. Every
 * SCAN_TIME seconds it checks whether the wave is over with none of its creeps alive, and if so
 * fades the arrows out over HIDE_TIME and ends in the HIDED state.
 */
using System;using System.Collections.Generic;
using UnityEngine;

public class CTrajectory : CObject
{
	#region CArrow
	/// <summary>
	/// Keeps each arrow's base alpha so the fade can scale that value instead of compounding on the
	/// sprite's current alpha.
	/// </summary>
	private class CArrow
	{
		public CSprite sprite;
		public float alpha;
	}
	#endregion CArrow

	private const int ARROWS_COUNT = 3;
	
	/// <summary>
	/// Speed per second and spacing per shift; both are multiplied by DB.getKoef() before use.
	/// </summary>
	private const float ARROW_SPEED_960 = 300;
	private const float ARROW_DELTA_960 = 30;
	private const float SCAN_TIME = 1.0f;
	private const float HIDE_TIME = 0.5f;

	private CArrow[] arrows;

	/// <summary>
	/// Values are sprite frame indices; rotateArrow uses the value for straight directions and
	/// value + 1 for diagonals.
	/// </summary>
	private enum E_COLOR
	{
		GREEN = 13,
		YELLOW = 19,
		RED = 17
	}

	private enum E_STATE
	{
		MOVE, HIDE, HIDED
	}
	private float alpha;

	private float sumLength;
	private Vector2[] traj;
	private float leftTime;

	private CLevel level;
	private SHex startHex;

	private int curIndex;
	private Vector2 headPosite;

	private int wave, subWave;

	private System.Type creepType;
	private E_COLOR color;
	private E_STATE state;
	private LinkedList<SHex> path;
	public CTrajectory(CLevel _level, SHex _startHex, int _wave, int _subWave, System.Type _creepType)
	{
		level = _level;
		startHex = _startHex;
		subWave = _subWave;
		wave = _wave;
		alpha = 1.0f;

		arrows = new CArrow[ARROWS_COUNT];
		for (int i = 0; i < arrows.Length; ++i)
		{
			arrows[i] = new CArrow();
			arrows[i].sprite = new CSprite(DB.GUI_UPGRADE_BIN, DB.GUI_UPGRADE_PNG);
			arrows[i].sprite.setGraphics(level.getPlainGraphics());			
			arrows[i].sprite.setPositeZ(DB.LAYER_TRAJECTORY);
			// The first arrow keeps its default alpha; the trailing ones get 0.7 and 0.4.
			if (i != 0) arrows[i].sprite.setAlpha(1 - i * 0.3f);
			arrows[i].alpha = arrows[i].sprite.getAlpha();
		}


		// A random initial scan timer spreads the end-of-wave checks of different trajectories
		// over time.
		leftTime = Rand.getFloat(0, SCAN_TIME);
		creepType = _creepType;
		E_SEARCH search_type;
		// Jump creeps use the JUMPS search and red arrows, block creeps yellow, and every other
		// type green, all with the SIMPLE search.
		if(creepType == typeof(CJumpCreep))
		{
			search_type = E_SEARCH.JUMPS;
			color = E_COLOR.RED;
		} else if(creepType == typeof(CBlockCreep))
		{
			search_type = E_SEARCH.SIMPLE;
			color = E_COLOR.YELLOW;
		} else
		{
			search_type = E_SEARCH.SIMPLE;
			color = E_COLOR.GREEN;
		}
			
		path = new LinkedList<SHex>();
		level.getGraph().calcPath(startHex, level.getTargetCupHex(), path, search_type);
		
		traj = new Vector2[path.Count];
		LinkedListNode<SHex> node = path.First; int index = 0;
		while(node != null)
		{
			traj[index] = level.getGrid().fromHex(node.Value);
			node = node.Next; index++;
		}


		

		// The arrows and the head are placed only when the path has points.
		if(traj.Length > 0)
		{
			for(int i = 0; i < arrows.Length; ++i)
			{
				arrows[i].sprite.setPosite2(traj[0]);
				rotateArrow(arrows[i].sprite);
			}
			headPosite = traj[0];
		}
		curIndex = 0;
		sumLength = 0;
	}
	/// <summary>
	/// Recomputes the path with the same search type and compares it node by node with the stored
	/// one; any mismatch or a length difference returns true, and the stored path is left
	/// unchanged.
	/// </summary>
	public bool isPathChanged()
	{
		E_SEARCH search_type;
		if(creepType == typeof(CJumpCreep))
		{
			search_type = E_SEARCH.JUMPS;
		} else if(creepType == typeof(CBlockCreep))
		{
			search_type = E_SEARCH.SIMPLE;
		} else
		{
			search_type = E_SEARCH.SIMPLE;
		}
		
		LinkedList<SHex> path = new LinkedList<SHex>();
		level.getGraph().calcPath(startHex, level.getTargetCupHex(), path, search_type);

		LinkedListNode<SHex> node1 = path.First, node2 = this.path.First;
		for(; node1 != null && node2 != null; node1 = node1.Next, node2 = node2.Next)
		{
			if(node1.Value != node2.Value) return true;
		}

		if(node1 == null && node2 == null) return false;
		return true;
	}
	override public void release()
	{
		base.release();
		for(int i = 0; i < arrows.Length; ++i) {arrows[i].sprite.release();}
	}
	/// <summary>
	/// The copy recomputes its path against the current graph and starts a new animation rather
	/// than copying this one's state.
	/// </summary>
	public CTrajectory cloneTrajectory()
	{
		return new CTrajectory(level, startHex, wave, subWave, creepType);
	}

	public Type getCreepType()
	{
		return creepType;
	}

	public void draw()
	{
		for(int i = 0; i < arrows.Length; ++i)
			arrows[i].sprite.draw();
	}
	public void process()
	{
		// Distance the head may travel this frame.
		float delta = Timer.delta * ARROW_SPEED_960 * DB.getKoef();
		if(state == E_STATE.MOVE)
		{
			if(traj.Length > 0)
			{
				// When the next point is closer than this frame's step, the head snaps onto it and
				// the rest of the step is dropped. After the last point it wraps to traj[0], and
				// arrow 0 is turned to the new segment.
				if((headPosite - traj[curIndex + 1]).magnitude < delta)
				{
					sumLength += (headPosite - traj[curIndex + 1]).magnitude;
					headPosite = traj[curIndex + 1];

					curIndex++;
					if(curIndex + 1 >= traj.Length)
					{
						curIndex = 0;
						sumLength = 0;
						headPosite = traj[0];
					}

					rotateArrow(arrows[0].sprite);
				}
				else
				{
					// Moves along the current segment's unit direction.
					headPosite = headPosite + (traj[curIndex + 1] - traj[curIndex]).normalized * delta;
					sumLength += delta;
				}
			}

			// After each ARROW_DELTA_960 * koef of travel, every arrow takes the position, frame
			// and transform of the arrow ahead of it, and arrow 0 moves to the head. The loop runs
			// back to front so each arrow copies its predecessor before that arrow is overwritten.
			if(sumLength >= ARROW_DELTA_960 * DB.getKoef())
			{
				sumLength = 0;
				for(int i = arrows.Length - 1; i > 0; --i)
				{
					arrows[i].sprite.setPosite2(arrows[i - 1].sprite.getPosite2());
					arrows[i].sprite.setFrame(arrows[i - 1].sprite.getCurFrame());
					if(arrows[i].sprite.getTransform() != arrows[i - 1].sprite.getTransform()) arrows[i].sprite.setTransform(arrows[i - 1].sprite.getTransform());
				}
				arrows[0].sprite.setPosite2(headPosite);
			}
			leftTime += Timer.delta;
			if(leftTime >= SCAN_TIME)
			{
				leftTime = 0;

				// Hides only when the wave manager reports this wave and sub-wave ended and the
				// creep list holds no live creep from it.
				if(level.getWavesMgr().isEnded(wave, subWave))
				{
					bool end = true;
					for(LinkedListNode<IParty> pos = level.getPartys(E_PARTY.CREEP).First; pos != null; pos = pos.Next)
					{
						if(((CCreep)pos.Value).isDied() == false && ((CCreep)pos.Value).getWave() == wave && ((CCreep)pos.Value).getSubWave() == subWave)
						{
							end = false; break;
						}
					}
					
					if(end) hide();
				}
			}
		}
		else if(state == E_STATE.HIDE)
		{
			// leftTime now counts down from HIDE_TIME; with 0.25 s left, alpha is 0.5 and the
			// second arrow shows at 0.7 × 0.5 = 0.35.
			leftTime -= Timer.delta;
			if(leftTime <= 0)
			{
				state = E_STATE.HIDED;
				alpha = 0;
			}
			else
			{
				alpha = leftTime / HIDE_TIME;
			}
			for(int i = 0; i < arrows.Length; ++i)
			{
				arrows[i].sprite.setAlpha(arrows[i].alpha * alpha);
			}
		}
	}

	public SHex getHex()
	{
		return startHex;
	}

	public bool isHided()
	{
		return state == E_STATE.HIDED;
	}
	public bool isMove()
	{
		return state == E_STATE.MOVE;
	}

	/// <summary>
	/// Acts only while moving, so repeated calls don't restart the fade.
	/// </summary>
	public void hide()
	{
		if(state == E_STATE.MOVE)
		{
			state = E_STATE.HIDE;
			leftTime = HIDE_TIME;
		}
	}

	/// <summary>
	/// Ignored once hiding has begun.
	/// </summary>
	public void changeWave(int _wave, int _subWave)
	{
		if (state != E_STATE.MOVE) return;
		wave = _wave;
		subWave = _subWave;
	}

	/// <summary>
	/// Splits the current segment's angle into eight 45-degree sectors centred on multiples of 45.
	/// Axis directions use the colour frame and diagonals use colour + 1, each with a matching
	/// transform. For example, 90° gives the colour frame with ROT90, and 45° gives colour + 1 with
	/// no transform.
	/// </summary>
	private void rotateArrow(CSprite arrow)
	{
		float angle = Utils.calcAngleDeg(traj[curIndex], traj[curIndex + 1]);
		
		if (angle >= 22.5f && angle < 67.5f)
		{
			arrow.setFrame((int)(color)+1);
			arrow.setTransform(E_TRANSFORM.NONE);
		}
		else if (angle >= 67.5f && angle < 112.5f)
		{
			arrow.setFrame((int)(color));
			arrow.setTransform(E_TRANSFORM.ROT90);
		}
		else if (angle >= 112.5f && angle < 157.5f)
		{
			arrow.setFrame((int)(color)+1);
			arrow.setTransform(E_TRANSFORM.MIRROR_ROT180);
		}
		else if (angle >= 157.5f && angle < 202.5f)
		{
			arrow.setFrame((int)(color));
			arrow.setTransform(E_TRANSFORM.MIRROR_ROT180);
		}
		else if (angle >= 202.5f && angle < 247.5f)
		{
			arrow.setFrame((int)(color)+1);
			arrow.setTransform(E_TRANSFORM.ROT180);
		}
		else if (angle >= 247.5f && angle < 292.5f)
		{
			arrow.setFrame((int)(color));
			arrow.setTransform(E_TRANSFORM.ROT270);
		}
		else if (angle >= 292.5f && angle < 337.5f)
		{
			arrow.setFrame((int)(color)+1);
			arrow.setTransform(E_TRANSFORM.MIRROR);
		}
		else
		{
			arrow.setFrame((int)(color));
			arrow.setTransform(E_TRANSFORM.NONE);
		}

	}
}
