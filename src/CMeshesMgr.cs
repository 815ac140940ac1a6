/*
 * Keeps a reference-counted cache of sprite meshes keyed by CSpriteData, holding one lazily built
 * per-frame mesh array for each E_TRANSFORM value. useData must register the data before getMeshes
 * is asked for it; getMeshes builds the meshes through MeshBuilder.buildNxN on the first request
 * for a transform and returns the same array afterwards. unuseData destroys all of an entry's
 * meshes when its count reaches zero. The console command "meshes" reports each entry's use count
 * and how many transforms have been built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CMeshesMgr : CObject {
	private class CCache {
		public CSpriteData spriteData;
		/// <summary>
		/// Indexed by (int)E_TRANSFORM, then by frame; a null slot means that transform has not
		/// been built yet.
		/// </summary>
		public Mesh[][] meshes;
		public int uses;
	}

	private Dictionary<CSpriteData, CCache> sprites;

	public CMeshesMgr() {
		sprites = new Dictionary<CSpriteData, CCache>();
	}

	public override void release() {
		base.release();
	}

	/// <summary>
	/// tex only matters the first time a transform is built for this data; later calls return the
	/// cached array whatever texture they pass.
	/// </summary>
	public Mesh[] getMeshes(CSpriteData spriteData, CTexture tex, E_TRANSFORM trans) {
		CCache cache = null;
		if(sprites.ContainsKey(spriteData)) {
			cache = sprites[spriteData];
			if(cache.meshes[(int)trans]!=null) {
				return cache.meshes[(int)trans];
			}
		}

		// Data never registered with useData is reported and yields null rather than being added
		// here.
		if(cache==null) {
			error("SpriteData not use");
			return null;
		}

		cache.meshes[(int)trans] = new Mesh[spriteData.frames.Length];
		for(int f=0 ; f<spriteData.frames.Length ; f++) {
			cache.meshes[(int)trans][f] = new Mesh();
			MeshBuilder.buildNxN(cache.meshes[(int)trans][f], tex, spriteData.frames[f], 2, trans);
		}

		return cache.meshes[(int)trans];
	}

	/// <summary>
	/// The first use creates an entry with all transform slots empty; later uses only increment the
	/// count.
	/// </summary>
	public void useData(CSpriteData spriteData) {
		if(sprites.ContainsKey(spriteData)) {
			sprites[spriteData].uses++;
		} else {
			CCache cache = new CCache();
			cache.spriteData = spriteData;
			cache.meshes = new Mesh[(int)E_TRANSFORM.COUNT][];
			cache.uses = 1;
			sprites.Add(spriteData, cache);
		}
	}

	public void unuseData(CSpriteData spriteData) {
		if(sprites.ContainsKey(spriteData)) {
			CCache cache = sprites[spriteData];
			cache.uses--;
			// A negative count is reported through error and then handled the same as zero below.
			if(cache.uses<0) {
				error("irrational using spritaData");
			}
			// Every built mesh of every transform is destroyed before the entry is removed, so
			// arrays returned earlier by getMeshes then hold destroyed meshes.
			if(cache.uses<=0) {
				if(cache.meshes!=null) {
					for(int i=0 ; i<cache.meshes.Length ; i++) {
						if(cache.meshes[i]!=null) {
							for(int f=0 ; f<cache.meshes[i].Length ; f++) {
								if(cache.meshes[i][f]!=null) {
									UnityEngine.Object.DestroyImmediate(cache.meshes[i][f], true);
								}
							}
						}
					}
				}
				sprites.Remove(spriteData);
			}
		}
	}

		// --консоль
	public override void onConsoleHelp(LinkedList<string> helps) {
		addHelp(helps, "meshes", "info about meshes");
	}

	public override bool onConsole(CCommand cmd) {
		bool result = base.onConsole(cmd);
		if(cmd.isEqual("meshes")) {
			if(sprites.Count>0) {
				message("Meshes:");

				int i=0;
				// transes counts the transforms built so far for each entry, out of
				// E_TRANSFORM.COUNT slots.
				foreach(CCache cache in sprites.Values) {
					int transforms = 0;
					i++;
					if(cache.meshes!=null) {
						for(int f=0 ; f<cache.meshes.Length ; f++) {
							if(cache.meshes[f]!=null) {
								transforms++;
							}
						}
					}
					message("   #"+i+"; uses: "+cache.uses+"; transes: "+transforms);
				}
			} else {
				message("No meshes");
			}
			return true;
		}
		return result;
	}
}
