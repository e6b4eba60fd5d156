/*
 * Spawns and tracks a burst of ParticleEle children from a named preset. Initialize copies the
 * preset's ranges into fields and picks the sprite source. AddParticles clears the tracking list
 * and creates a random number of children. InitializeParticle draws each particle's delay,
 * lifetime, offset, direction, speed, acceleration, rotation speed and scale from those ranges.
 * Each particle removes itself when its lifetime ends; once no children are left, Update raises
 * CompleteAction and destroys the container. ParticleEleContainerData keeps the presets in a
 * static dictionary that Intial fills by key.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

using Assets.Scripts.Util;

namespace Assets.Scripts.Component.Element
{
    /// <summary>
    /// Particle Element Container
    /// if particles active is false, destroy this
    /// </summary>
    public class ParticleEleContainer : MonoBehaviour
    {
        /// <summary>
        /// Optional pool of sprites. When it is set, each particle takes one at random, so the list
        /// must not be empty.
        /// </summary>
        public List<Sprite> Sprites;
        /// <summary>
        /// Single sprite loaded from the preset's directory and file name; assigned only when the
        /// file name is not empty.
        /// </summary>
        public Sprite Sprite;
        public List<ParticleEle> ParticleEles;
        public int minNumParticles;
        public int maxNumParticles;
        public float delaytime;
        public float minLifetime;
        public float maxLifetime;
        public Vector3 minInitialPosition;
        public Vector3 maxInitialPosition;
        public float minInitialSpeed;
        public float maxInitialSpeed;
        public float minAcceleration;
        public float maxAcceleration;
        public float minRotationSpeed;
        public float maxRotationSpeed;
        public float minScale;
        public float maxScale;
        /// <summary>
        /// Growth per second given to every particle. Initialize does not copy it from the preset,
        /// so it keeps whatever value the field already holds.
        /// </summary>
        public float scaleSpeed;
        public Color minColor;
        public Color maxColor;
        public float opactiy;

        public int Depth = 60;
        /// <summary>
        /// Chooses the direction rule in InitializeParticle: empty picks any angle, "PassLevel"
        /// picks an upward fan, and any other value gives a zero direction, leaving only gravity to
        /// move the particle.
        /// </summary>
        public string ParticleEleContainerType = string.Empty;

        /// <summary>
        /// Raised once from Update, just before the container destroys itself.
        /// </summary>
        public Action CompleteAction;

        protected void Start()
        {
        }

        /// <summary>
        /// Must run before AddParticles, since it creates the ParticleEles list that
        /// InitializeParticle adds to. Sprite and Sprites are overwritten only when the preset
        /// names a file or a list is passed; otherwise their earlier values stay.
        /// </summary>
        public virtual void Initialize(ParticleEleContainerData particleEleContainerData, List<Sprite> sprites = null)
        {
            if (string.IsNullOrEmpty(particleEleContainerData.fileName) == false)
            {
                Sprite = Res.SpriteGet(particleEleContainerData.directoryName, particleEleContainerData.fileName);
            }

            if (sprites != null)
            {
                this.Sprites = sprites;
            }

            minNumParticles = particleEleContainerData.minNumParticles;
            maxNumParticles = particleEleContainerData.maxNumParticles;
            delaytime = particleEleContainerData.delaytime;
            minLifetime = particleEleContainerData.minLifetime;
            maxLifetime = particleEleContainerData.maxLifetime;
            minInitialPosition = particleEleContainerData.minInitialPosition;
            maxInitialPosition = particleEleContainerData.maxInitialPosition;
            minInitialSpeed = particleEleContainerData.minInitialSpeed;
            maxInitialSpeed = particleEleContainerData.maxInitialSpeed;
            minAcceleration = particleEleContainerData.minAcceleration;
            maxAcceleration = particleEleContainerData.maxAcceleration;
            minRotationSpeed = particleEleContainerData.minRotationSpeed;
            maxRotationSpeed = particleEleContainerData.maxRotationSpeed;
            minScale = particleEleContainerData.minScale;
            maxScale = particleEleContainerData.maxScale;
            minColor = particleEleContainerData.minColor;
            maxColor = particleEleContainerData.maxColor;
            opactiy = particleEleContainerData.opactiy;

            ParticleEles = new List<ParticleEle>();
        }

        public void ClearParticleEles()
        {
            if (ParticleEles != null && ParticleEles.Count > 0)
            {
                for (int p = 0; p < ParticleEles.Count; p++)
                {
                    Destroy(ParticleEles[p]);
                }
                ParticleEles.Clear();
            }
        }

        public void AddParticles(Vector2 pos, bool isGEnable = false)
        {
            // Starts each burst with an empty tracking list.
            ClearParticleEles();

            // The integer overload excludes the maximum, so the "Dis" preset's bounds of 40 and 60
            // give 40 to 59 particles. Equal bounds give exactly that count.
            int curParticleCount = UnityEngine.Random.Range(minNumParticles, maxNumParticles);
            for (int p = 0; p < curParticleCount; p++)
            {
                InitializeParticle(pos, isGEnable);
            }
        }

        /// <summary>
        /// Sprite or Sprites must be set before this runs. The particle's curSprite is created only
        /// inside ParticleEle.Initialize, and it is colored here and used every frame.
        /// </summary>
        public void InitializeParticle(Vector3 pos, bool isGEnable = false)
        {
            // Each particle is a child object. The container's Update counts these children to
            // tell when the burst is over.
            ParticleEle particle = gameObject.AddGo(
                "Particle").AddComponent<ParticleEle>();
            particle.Depth = this.Depth;
            if (Sprite != null)
            {
                particle.Initialize(Sprite, pos);
                particle.curSprite.color = this.minColor;
            }
            if (Sprites != null)
            {
                particle.Initialize(Sprites[UnityEngine.Random.Range(0, Sprites.Count)], pos);
                particle.curSprite.color = this.minColor;
            }
            ParticleEles.Add(particle);

            // Float ranges include both ends. With the "Effect" preset, a particle waits up to
            // 0.4s and lives 0.4–0.9s counted from creation, so its visible span ranges from
            // nothing to 0.9s.
            particle.DelayTime = UnityEngine.Random.Range(0f, delaytime);
            particle.Lifetime = UnityEngine.Random.Range(minLifetime, maxLifetime);
            particle.ElapseTime = 0;
            // The offset is drawn per axis inside the preset's box around pos, for example within
            // ±20 on x and y for "Effect".
            particle.Position = pos + new Vector3(
                UnityEngine.Random.Range(minInitialPosition.x, maxInitialPosition.x),
                UnityEngine.Random.Range(minInitialPosition.y, maxInitialPosition.y),
                UnityEngine.Random.Range(minInitialPosition.z, maxInitialPosition.z));
            Vector2 randomDir = new Vector2(0f, 0f);
            if (string.IsNullOrEmpty(ParticleEleContainerType) == true)
            {
                randomDir = PickRandomDirection();
            }
            else if (ParticleEleContainerType == "PassLevel")
            {
                randomDir = PickRandomDirection_PassLevel();
            }
            // Speed and acceleration both scale the same unit direction. A negative acceleration,
            // as in most presets, slows the particle along its path and can reverse it.
            particle.Velocity = UnityEngine.Random.Range(minInitialSpeed, maxInitialSpeed) * randomDir;
            particle.Acceleration = UnityEngine.Random.Range(minAcceleration, maxAcceleration) * randomDir;
            particle.IsGEnable = isGEnable;
            particle.Rotation = 0f;
            particle.RotationSpeed = UnityEngine.Random.Range(minRotationSpeed, maxRotationSpeed);
            particle.Scale = UnityEngine.Random.Range(minScale, maxScale);
            particle.ScaleSpeed = scaleSpeed;
            particle.Opacity = 1f;
            particle.Active = true;
        }

        /// <summary>
        /// Uniform angle over the full circle, returned as a unit vector.
        /// </summary>
        protected virtual Vector2 PickRandomDirection()
        {
            float angle = UnityEngine.Random.Range(0f, (float)System.Math.PI * 2);
            return new Vector2((float)System.Math.Cos(angle), (float)System.Math.Sin(angle));
        }
        protected virtual Vector2 PickRandomDirection_PassLevel()
        {
            // The angle lies between π/6 and 5π/6 (30° to 150°), where the sine is positive, so
            // every direction points upward.
            var angle = UnityEngine.Random.Range((float)System.Math.PI * (5.0f / 6.0f), (float)System.Math.PI * (1.0f / 6f));
            return new Vector2((float)System.Math.Cos(angle), (float)System.Math.Sin(angle));
        }

        /// <summary>
        /// A container whose particles have not yet been added also has no children. Initialize and
        /// AddParticles must therefore run in the same frame the component is added, before its
        /// first Update.
        /// </summary>
        protected void Update()
        {
            if (gameObject.transform.childCount == 0)
            {
                if (CompleteAction != null)
                {
                    CompleteAction();
                }
                gameObject.SetActive(false);
                GameObject.Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Tuning values for one burst, kept in a static registry keyed by name. ParticleEleContainer
    /// hands each min/max pair to UnityEngine.Random.Range.
    /// </summary>
    public class ParticleEleContainerData
    {
        // container data
        public static Dictionary<string, ParticleEleContainerData> ParticleEleContainerDatas;

        public string directoryName;
        public string fileName;
        /// <summary>
        /// Upper bound of each particle's random start delay, in seconds.
        /// </summary>
        public float delaytime;

        // particle container
        public int minNumParticles;
        public int maxNumParticles;

        // particle
        public float minLifetime;
        public float maxLifetime;
        public Vector3 minInitialPosition;
        public Vector3 maxInitialPosition;
        public float minInitialSpeed;
        public float maxInitialSpeed;
        public float minAcceleration;
        public float maxAcceleration;
        /// <summary>
        /// Radians per second; ±0.785 is about ±45° per second.
        /// </summary>
        public float minRotationSpeed;
        public float maxRotationSpeed;
        public float minScale;
        public float maxScale;
        public Color minColor;
        public Color maxColor;
        public float opactiy;

        /// <summary>
        /// Builds a fresh dictionary on each call, replacing any earlier one. The keys must stay
        /// distinct, since Dictionary.Add throws on a duplicate.
        /// </summary>
        public static void Intial()
        {
            ParticleEleContainerDatas = new Dictionary<string, ParticleEleContainerData>();

            {
                ParticleEleContainerData ped = new ParticleEleContainerData();

                ped.directoryName = "TRoot";
                // An empty file name means the container loads no sprite of its own, so callers
                // must pass a sprite list.
                ped.fileName = string.Empty;
                ped.delaytime = 0.05f;

                // Short burst: 40 to 59 particles, each gone within 0.26s of creation.
                ped.minNumParticles = 40;
                ped.maxNumParticles = 60;
                ped.minLifetime = 0.1f;
                ped.maxLifetime = 0.26f;
                ped.minInitialPosition = new Vector3(-20f, -20f, 0f);
                ped.maxInitialPosition = new Vector3(20f, 20f, 0f);
                ped.minInitialSpeed = 0f;
                ped.maxInitialSpeed = 600f;
                ped.minAcceleration = -100f;
                ped.maxAcceleration = -400f;
                ped.minRotationSpeed = -0.785f;
                ped.maxRotationSpeed = 0.785f;
                ped.minScale = 0.1f;
                ped.maxScale = 0.3f;
                ped.minColor = Color.white;
                ped.maxColor = Color.white;
                ped.opactiy = 1.0f;

                ParticleEleContainerDatas.Add("Dis", ped);
            }

            {
                ParticleEleContainerData ped = new ParticleEleContainerData();

                ped.directoryName = "TRoot";
                ped.fileName = string.Empty;
                ped.delaytime = 0.40f;

                // Same values as the "Effect" preset below.
                ped.minNumParticles = 260;
                ped.maxNumParticles = 300;
                ped.minLifetime = 0.40f;
                ped.maxLifetime = 0.90f;
                ped.minInitialPosition = new Vector3(-20f, -20f, 0f);
                ped.maxInitialPosition = new Vector3(20f, 20f, 0f);
                ped.minInitialSpeed = 200f;
                ped.maxInitialSpeed = 1000f;
                ped.minAcceleration = -100f;
                ped.maxAcceleration = -400f;
                ped.minRotationSpeed = -0.785f;
                ped.maxRotationSpeed = 0.785f;
                ped.minScale = 0.06f;
                ped.maxScale = 0.40f;
                ped.minColor = Color.white;
                ped.maxColor = Color.white;
                ped.opactiy = 1.0f;

                ParticleEleContainerDatas.Add("TargetClear", ped);
            }

            {
                ParticleEleContainerData ped = new ParticleEleContainerData();

                ped.directoryName = "TRoot";
                ped.fileName = string.Empty;
                ped.delaytime = 0.40f;

                ped.minNumParticles = 260;
                ped.maxNumParticles = 300;
                ped.minLifetime = 0.40f;
                ped.maxLifetime = 0.90f;
                ped.minInitialPosition = new Vector3(-20f, -20f, 0f);
                ped.maxInitialPosition = new Vector3(20f, 20f, 0f);
                ped.minInitialSpeed = 200f;
                ped.maxInitialSpeed = 1000f;
                ped.minAcceleration = -100f;
                ped.maxAcceleration = -400f;
                ped.minRotationSpeed = -0.785f;
                ped.maxRotationSpeed = 0.785f;
                ped.minScale = 0.06f;
                ped.maxScale = 0.40f;
                ped.minColor = Color.white;
                ped.maxColor = Color.white;
                ped.opactiy = 1.0f;

                ParticleEleContainerDatas.Add("Effect", ped);
            }

            {
                ParticleEleContainerData ped = new ParticleEleContainerData();

                ped.directoryName = "TRoot";
                ped.fileName = string.Empty;
                // Long version of "Effect": particles may wait up to 2.6s and live 3.6–6.6s, with
                // weaker deceleration.
                ped.delaytime = 2.6f;

                ped.minNumParticles = 260;
                ped.maxNumParticles = 300;
                ped.minLifetime = 3.6f;
                ped.maxLifetime = 6.6f;
                ped.minInitialPosition = new Vector3(-20f, -20f, 0f);
                ped.maxInitialPosition = new Vector3(20f, 20f, 0f);
                ped.minInitialSpeed = 200f;
                ped.maxInitialSpeed = 1000f;
                ped.minAcceleration = -10f;
                ped.maxAcceleration = -40f;
                ped.minRotationSpeed = -0.785f;
                ped.maxRotationSpeed = 0.785f;
                ped.minScale = 0.06f;
                ped.maxScale = 0.40f;
                ped.minColor = Color.white;
                ped.maxColor = Color.white;
                ped.opactiy = 1.0f;

                ParticleEleContainerDatas.Add("EffectLong", ped);
            }

            {
                ParticleEleContainerData ped = new ParticleEleContainerData();

                ped.directoryName = "TRoot";
                ped.fileName = string.Empty;
                ped.delaytime = 0.390f;

                ped.minNumParticles = 100;
                ped.maxNumParticles = 160;
                ped.minLifetime = 2.000f;
                ped.maxLifetime = 6.00f;
                // A zero box means every particle starts exactly at the spawn point. Zero
                // acceleration keeps speeds constant apart from gravity.
                ped.minInitialPosition = new Vector3(0f, 0f, 0f);
                ped.maxInitialPosition = new Vector3(0f, 0f, 0f);
                ped.minInitialSpeed = 400f;
                ped.maxInitialSpeed = 1600f;
                ped.minAcceleration = 0f;
                ped.maxAcceleration = 0f;
                ped.minRotationSpeed = -0.785f;
                ped.maxRotationSpeed = 0.785f;
                ped.minScale = 0.1f;
                ped.maxScale = 0.40f;
                ped.minColor = Color.white;
                ped.maxColor = Color.white;
                ped.opactiy = 1.0f;

                ParticleEleContainerDatas.Add("Pass", ped);
            }

            {
                ParticleEleContainerData ped = new ParticleEleContainerData();

                ped.directoryName = "TRoot";
                ped.fileName = string.Empty;
                ped.delaytime = 0.20f;

                // A smaller ±10 start box and 1–2s lifetimes.
                ped.minNumParticles = 100;
                ped.maxNumParticles = 180;
                ped.minLifetime = 1.000f;
                ped.maxLifetime = 2.00f;
                ped.minInitialPosition = new Vector3(-10f, -10f, 0f);
                ped.maxInitialPosition = new Vector3(10f, 10f, 0f);
                ped.minInitialSpeed = 400f;
                ped.maxInitialSpeed = 1600f;
                ped.minAcceleration = 0f;
                ped.maxAcceleration = 0f;
                ped.minRotationSpeed = -0.785f;
                ped.maxRotationSpeed = 0.785f;
                ped.minScale = 0.1f;
                ped.maxScale = 0.40f;
                ped.minColor = Color.white;
                ped.maxColor = Color.white;
                ped.opactiy = 1.0f;

                ParticleEleContainerDatas.Add("GameOverNewRecord", ped);
            }
        }
    }
}
