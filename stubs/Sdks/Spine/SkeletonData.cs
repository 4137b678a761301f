// Stand-in for the Spine runtime's SkeletonData (Spine): no exported data here, so every animation asked for exists with a fixed duration.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        public const float DefaultAnimationDuration = 1f;

        private readonly List<Animation> _animations = new List<Animation>();
        private readonly List<Skin> _skins = new List<Skin>();

        public SkeletonData(string name)
        {
            Name = name;
            DefaultSkin = new Skin("default");
            _skins.Add(DefaultSkin);
        }

        public string Name { get; private set; }

        public Skin DefaultSkin { get; private set; }

        public IList<Animation> Animations { get { return _animations; } }

        public IList<Skin> Skins { get { return _skins; } }

        public Animation FindAnimation(string animationName)
        {
            if (string.IsNullOrEmpty(animationName)) return null;
            foreach (Animation animation in _animations)
            {
                if (animation.Name == animationName) return animation;
            }
            // Spine returns null for a name it lacks; this stub adds it instead.
            Animation created = new Animation(animationName, DefaultAnimationDuration);
            _animations.Add(created);
            return created;
        }

        public Skin FindSkin(string skinName)
        {
            if (string.IsNullOrEmpty(skinName)) return null;
            foreach (Skin skin in _skins)
            {
                if (skin.Name == skinName) return skin;
            }
            // An unknown skin name likewise adds a new skin here, where Spine's FindSkin returns
            // null.
            Skin created = new Skin(skinName);
            _skins.Add(created);
            return created;
        }
    }
}
