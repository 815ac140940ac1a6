/// <summary>
/// Picks which registered sprite animation to play, and whether to mirror it, from a facing angle
/// in degrees, so a few drawn directions can cover a full turn. A subclass registers direction sets
/// with the addAnim* methods and keeps the returned indices. It then calls rotateAnim with an index
/// and an angle. That maps the angle onto one entry of the set plus a transform, and stores the
/// angle for later calls and for saving. saveAnimate and loadAnimate write and read the playback
/// state, angle and transform in one fixed order.
/// </summary>
public class CAnimator : CSprite{
   //direction animation type
   protected enum E_ANIM{
      ONE,
      ONE_MIRROR,

      FB,//front,back

      FBRL,//front,back,right,left

      FBFB,//frontLeft,frontRight,backLeft,backRight

      URD,//up,rightUp,right,rightDowm,down
   }

   /// <summary>
   /// One registered direction set: its mapping type and the sprite animation ids in the order the
   /// matching addAnim* method received them.
   /// </summary>
   private class CRotateAnim{
      public E_ANIM type;
      public int[] anims;

      public CRotateAnim(E_ANIM _type, int[] _anims){
         type = _type;
         anims = _anims;
      }
   }

   /// <summary>
   /// Grows by one slot per registration; stays null until the first addAnim* call, so rotateAnim
   /// needs at least one registration before it is used.
   /// </summary>
   private CRotateAnim[] anims;
   /// <summary>
   /// Last angle passed to rotateAnim, reused by the one-argument overload and by saveAnimate.
   /// </summary>
   private float rotateAngle;

   public CAnimator(string spriteName, string texName)
      : base(spriteName, texName){
   }
   public float getAnimAngle(){
      return rotateAngle;
   }

   protected int addAnimOne(int animBack){
      return addAnim(new CRotateAnim(E_ANIM.ONE, new int[] { animBack }));
   }//return animation index
   protected int addAnimOneMirror(int animBack){
      return addAnim(new CRotateAnim(E_ANIM.ONE_MIRROR, new int[] { animBack }));
   }//return animation index

   protected int addAnimFB(int animFront, int animBack){
      return addAnim(new CRotateAnim(E_ANIM.FB, new int[] { animFront, animBack }));
   }//return animation index

   protected int addAnimFBRL(int animFront, int animBack, int animRight, int animLeft){
      return addAnim(new CRotateAnim(E_ANIM.FBRL, new int[] { animFront, animBack, animRight, animLeft }));
   }//return animation index

   protected int addAnimFBFB(int animFrontLeft, int animFrontRight, int animBackLeft, int animBackRight){
      return addAnim(new CRotateAnim(E_ANIM.FBFB, new int[] { animFrontLeft, animFrontRight, animBackLeft, animBackRight }));
   }//return animation index

   protected int addAnimURD(int animUp, int animRightUp, int animRight, int animRightDown, int animDown){
      return addAnim(new CRotateAnim(E_ANIM.URD, new int[] { animUp, animRightUp, animRight, animRightDown, animDown }));
   }//return animation index


   protected void rotateAnim(int index){
      rotateAnim(index, rotateAngle);
   }//set animation and set direction for anim. angles below 180 mirror or not to left or right
   /// <summary>
   /// Each branch calls setAnim only when the wanted animation differs from the current one, so
   /// calling this every frame with a steady angle does not restart playback. The ranges assume
   /// angles in [0, 360); negative or larger values fall through to each type's final else.
   /// </summary>
   protected void rotateAnim(int index, float _rotateAngle){
      rotateAngle = _rotateAngle;
      CRotateAnim anim = anims[index];
      int curDirAnim = getCurAnim();
      //animate by direction
      if (anim.type == E_ANIM.ONE){
         if (curDirAnim != anim.anims[0])
            setAnim(anim.anims[0]);
         if (_rotateAngle >= 0 && _rotateAngle < 180)
            setTransform(E_TRANSFORM.MIRROR);
         else
            setTransform(E_TRANSFORM.NONE);
      }else if (anim.type == E_ANIM.ONE_MIRROR){
         if (curDirAnim != anim.anims[0])
            setAnim(anim.anims[0]);
         if (_rotateAngle >= 0 && _rotateAngle < 180)
            setTransform(E_TRANSFORM.NONE);
         else
            setTransform(E_TRANSFORM.MIRROR);
      }else if (anim.type == E_ANIM.FB){
         // Quadrants: [0,90) plays the second entry plain, [90,180) the first mirrored, [180,270)
         // the first plain, and the rest the second mirrored.
         if (_rotateAngle >= 0 && _rotateAngle < 90){
            if (curDirAnim != anim.anims[1])
               setAnim(anim.anims[1]);
            setTransform(E_TRANSFORM.NONE);
         }else if (_rotateAngle >= 90 && _rotateAngle < 180){
            if (curDirAnim != anim.anims[0])
               setAnim(anim.anims[0]);
            setTransform(E_TRANSFORM.MIRROR);
         }else if (_rotateAngle >= 180 && _rotateAngle < 270){
            if (curDirAnim != anim.anims[0])
               setAnim(anim.anims[0]);
            setTransform(E_TRANSFORM.NONE);
         }else{
            if (curDirAnim != anim.anims[1])
               setAnim(anim.anims[1]);
            setTransform(E_TRANSFORM.MIRROR);
         }
      }else if (anim.type == E_ANIM.FBRL){
         // Sectors are 50 or 80 degrees wide. The final else covers both 335–360 and 0–25 with the
         // second entry. For example, 100 falls in [75,155) and plays the fourth entry mirrored,
         // while 240 plays it unmirrored.
         if (_rotateAngle >= 25 && _rotateAngle < 75){
            if (curDirAnim != anim.anims[2])
               setAnim(anim.anims[2]);
            setTransform(E_TRANSFORM.NONE);
         }else if (_rotateAngle >= 75 && _rotateAngle < 155){
            if (curDirAnim != anim.anims[3])
               setAnim(anim.anims[3]);
            setTransform(E_TRANSFORM.MIRROR);
         }else if (_rotateAngle >= 155 && _rotateAngle < 205){
            if (curDirAnim != anim.anims[0])
               setAnim(anim.anims[0]);
            setTransform(E_TRANSFORM.NONE);
         }else if (_rotateAngle >= 205 && _rotateAngle < 285){
            if (curDirAnim != anim.anims[3])
               setAnim(anim.anims[3]);
            setTransform(E_TRANSFORM.NONE);
         }else if (_rotateAngle >= 285 && _rotateAngle < 335){
            if (curDirAnim != anim.anims[2])
               setAnim(anim.anims[2]);
            setTransform(E_TRANSFORM.MIRROR);
         }else{
            if (curDirAnim != anim.anims[1])
               setAnim(anim.anims[1]);
            setTransform(E_TRANSFORM.NONE);
         }
      }else if (anim.type == E_ANIM.FBFB){
         // Four quadrants with no mirroring at all, so each of the four entries is drawn for its
         // own quarter.
         if (_rotateAngle >= 0 && _rotateAngle < 90){
            if (curDirAnim != anim.anims[3])
               setAnim(anim.anims[3]);
            setTransform(E_TRANSFORM.NONE);
         }else if (_rotateAngle >= 90 && _rotateAngle < 180){
            if (curDirAnim != anim.anims[1])
               setAnim(anim.anims[1]);
            setTransform(E_TRANSFORM.NONE);
         }else if (_rotateAngle >= 180 && _rotateAngle < 270){
            if (curDirAnim != anim.anims[0])
               setAnim(anim.anims[0]);
            setTransform(E_TRANSFORM.NONE);
         }else{
            if (curDirAnim != anim.anims[2])
               setAnim(anim.anims[2]);
            setTransform(E_TRANSFORM.NONE);
         }
      }else if (anim.type == E_ANIM.URD){
         // 45-degree sectors centred on multiples of 45. The right half uses entries 1 to 4
         // unmirrored, and the left half reuses entries 3 to 1 mirrored. For example, 250 lies in
         // [247.5,292.5) and plays the third entry mirrored. The else covers 337.5–360 and 0–22.5
         // with the first entry.
         if (_rotateAngle >= 22.5 && _rotateAngle < 67.5){
            if (curDirAnim != anim.anims[1])
               setAnim(anim.anims[1]);
            setTransform(E_TRANSFORM.NONE);
         }else if (_rotateAngle >= 67.5 && _rotateAngle < 112.5){
            if (curDirAnim != anim.anims[2])
               setAnim(anim.anims[2]);
            setTransform(E_TRANSFORM.NONE);
         }else if (_rotateAngle >= 112.5 && _rotateAngle < 157.5){
            if (curDirAnim != anim.anims[3])
               setAnim(anim.anims[3]);
            setTransform(E_TRANSFORM.NONE);
         }else if (_rotateAngle >= 157.5 && _rotateAngle < 202.5){
            if (curDirAnim != anim.anims[4])
               setAnim(anim.anims[4]);
            setTransform(E_TRANSFORM.NONE);
         }else if (_rotateAngle >= 202.5 && _rotateAngle < 247.5){
            if (curDirAnim != anim.anims[3])
               setAnim(anim.anims[3]);
            setTransform(E_TRANSFORM.MIRROR);
         }else if (_rotateAngle >= 247.5 && _rotateAngle < 292.5){
            if (curDirAnim != anim.anims[2])
               setAnim(anim.anims[2]);
            setTransform(E_TRANSFORM.MIRROR);
         }else if (_rotateAngle >= 292.5 && _rotateAngle < 337.5){
            if (curDirAnim != anim.anims[1])
               setAnim(anim.anims[1]);
            setTransform(E_TRANSFORM.MIRROR);
         }else{
            if (curDirAnim != anim.anims[0])
               setAnim(anim.anims[0]);
            setTransform(E_TRANSFORM.NONE);
         }
      }
   }



   //save animate info
   protected void saveAnimate(System.IO.BinaryWriter bin, bool editorSave){
      // The playing flag decides the layout: either animation id, frame, looped and fronted flags,
      // or a single static frame. loadAnimate reads back in exactly this order.
      bin.Write(isAnimPlaying());
      if (isAnimPlaying()){
         bin.Write(getCurAnim());
         bin.Write(getCurAnimFrame());
         bin.Write(isAnimLooped());
         bin.Write(isAnimFronted());
      }else{
         bin.Write(getCurFrame());
      }
      bin.Write(getAnimSpeed());
      bin.Write(rotateAngle);
      bin.Write((int)getTransform());
   }
   //load animate info
   protected void loadAnimate(System.IO.BinaryReader bin, int version){
      bool animEnabled = bin.ReadBoolean();
      if (animEnabled){
         setAnim(bin.ReadInt32());
         setAnimFrame(bin.ReadInt32());
         // C# evaluates arguments left to right, so the first boolean read is the looped flag,
         // matching the write order.
         playAnim(bin.ReadBoolean(), bin.ReadBoolean());
      }else{
         setFrame(bin.ReadInt32());
      }
      setAnimSpeed(bin.ReadSingle());

      // Angle and transform are read only from data of version 10 or later; older data leaves
      // rotateAngle and the transform as they were.
      if (version >= 10){
         rotateAngle = bin.ReadSingle();
         setTransform((E_TRANSFORM)bin.ReadInt32());
      }
   }

   /// <summary>
   /// Copies into an array one slot longer and appends, so the first registration returns 0, the
   /// second 1, and so on.
   /// </summary>
   private int addAnim(CRotateAnim anim){
      if (anims == null){
         anims = new CRotateAnim[1];
      }else{
         CRotateAnim[] buf = new CRotateAnim[anims.Length + 1];
         for (int K = 0; K < anims.Length; K++)
            buf[K] = anims[K];
         anims = buf;
      }
      anims[anims.Length - 1] = anim;
      return anims.Length - 1;
   }
}
