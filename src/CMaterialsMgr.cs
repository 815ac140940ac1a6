/*
 * Owns the materials used for drawing: one built on a built-in shader, three compiled from inline
 * ShaderLab source, and a reference-counted cache of textured materials keyed by the underlying
 * texture. Each useMaterial call must be matched by an unuseMaterial call; the last one destroys
 * the cached material. The console command "materials" lists cache entries with their use counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CMaterialsMgr : CObject {
	/// <summary>
	/// Cache entry: the shared material and how many useMaterial calls still hold it.
	/// </summary>
	private class CCache {
		public Material material;
		public int uses;
	}

	private Dictionary<Texture, CCache> materials;
	private Material colorMat;
	private Material alphaMat;
	private Material textureMat;
	private Material primitiveMat;

	public CMaterialsMgr(){
		colorMat = new Material(Shader.Find("Transparent/Diffuse"));
		alphaMat = new Material("Shader \"_AlphaShader\"\n{\nProperties\n{\n_Color (\"Main color\", Color) = (0.1, 0.1, 0.1, 0.1)\n_MainTex (\"Base RGBA\", 2D) = \"white\"\n}\nSubShader\n{\nTags\n{\n\"Queue\" = \"Transparent\"\n}\nPass\n{\nZWrite Off\nBlend SrcAlpha OneMinusSrcAlpha\nSetTexture [_MainTex]\n{\nconstantColor [_Color]\nCombine texture, texture * constant\n}\n}\n}\n}");
		// textureMat is never drawn with directly; useMaterial only takes its shader to create a
		// material per texture.
		textureMat = new Material("Shader \"_TextureShader\"\n{\nProperties\n{\n_MainTex (\"Base RGBA\", 2D) = \"white\"\n}\nSubShader\n{\nTags\n{\n\"Queue\" = \"Transparent\"\n}\nPass\n{\nZWrite Off\nBlend SrcAlpha OneMinusSrcAlpha\nSetTexture [_MainTex]\n}\n}\n}");
		primitiveMat = new Material("Shader \"_PrimitiveShader\"\n{\nProperties\n{\n_Color (\"Main color\", Color) = (1.0, 1.0, 1.0, 1.0)\n_MainTex (\"Base RGBA\", 2D) = \"white\"\n}\nSubShader\n{\nTags\n{\n\"Queue\" = \"Transparent\"\n}\nPass\n{\nColor [_Color]\nBlend SrcAlpha OneMinusSrcAlpha\nZWrite Off\nBindChannels\n{\nBind \"vertex\", vertex\n}\n}\n}\n}");
		materials  = new Dictionary<Texture, CCache>();
	}

	/// <summary>
	/// Destroys the four fixed materials; cached textured materials are freed only through
	/// unuseMaterial.
	/// </summary>
	public override void release() {
		base.release();
		UnityEngine.Object.DestroyImmediate(colorMat, true);
		UnityEngine.Object.DestroyImmediate(alphaMat, true);
		UnityEngine.Object.DestroyImmediate(textureMat, true);
		UnityEngine.Object.DestroyImmediate(primitiveMat, true);
	}

	/// <summary>
	/// Keyed by tex.orignTex, so different CTexture objects over the same texture share one
	/// material; e.g. two calls return the same instance and leave uses at 2.
	/// </summary>
	public Material useMaterial(CTexture tex) {
		CCache cache;
		if(materials.ContainsKey(tex.orignTex)) {
			cache = materials[tex.orignTex];
			cache.uses++;
			return cache.material;
		}

		cache = new CCache();
		cache.uses = 1;

		// Each cache entry gets its own material instance on the texture shader, with its main
		// texture set and its colour set to white.
		cache.material = new Material(textureMat.shader);
		cache.material.mainTexture = tex.orignTex;
		cache.material.color = new Color(1,1,1);

		materials.Add(tex.orignTex, cache);
		return cache.material;
	}

	/// <summary>
	/// Looks up by mat.mainTexture, so the material must still carry the texture it was created
	/// with; any other material is ignored. At zero uses the entry is removed and the material
	/// destroyed, so callers must drop their reference.
	/// </summary>
	public void unuseMaterial(Material mat) {
		if(materials.ContainsKey(mat.mainTexture)) {
			CCache cache = materials[mat.mainTexture];
			cache.uses--;
			if(cache.uses<=0) {
				materials.Remove(mat.mainTexture);
				UnityEngine.Object.DestroyImmediate(cache.material, true);
			}
		}
	}

	/// <summary>
	/// Sets the colour on the single shared primitive material and activates its first pass for
	/// immediate drawing; the colour stays set for later calls.
	/// </summary>
	public void preparePrimitive(Color color) {
		if(primitiveMat!=null) {
			primitiveMat.color = color;
			primitiveMat.SetPass(0);
		}
	}

	public Shader getAlphaShader() {
		return alphaMat.shader;
	}

	public Shader getColorShader() {
		return colorMat.shader;
	}

		// --консоль
	public override void onConsoleHelp(LinkedList<string> helps) {
		addHelp(helps, "materials", "info about materials");
	}

	/// <summary>
	/// Base handling runs first; "materials" is handled here and returns true, and other commands
	/// return the base result. Entries are numbered from 1 in dictionary order.
	/// </summary>
	public override bool onConsole(CCommand cmd) {
		bool result = base.onConsole(cmd);
		if(cmd.isEqual("materials")) {
			if(materials.Count>0) {
				message("Materials:");

				int pos = 0;
				foreach(KeyValuePair<Texture, CCache> mat in materials) {
					pos++;
					message("   #"+pos+"; uses: "+mat.Value.uses);
				}
			} else {
				message("No materials");
			}
			return true;
		}
		return result;
	}
}
