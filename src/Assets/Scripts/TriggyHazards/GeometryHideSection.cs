/*
 * Fades a set of meshes out while something is inside this trigger and back in after it leaves. On
 * entry each mesh switches to its transparent material and an alpha fade from 1 to 0 starts.
 * Update writes the alpha into the material colour each frame; when fadeTime has passed, it
 * disables the renderers after a fade-out or restores the normal material after a fade-in. Exiting
 * re-enables the renderers and starts the reverse fade. _fading, _lerpStart and _lerpTarg carry
 * the fade's direction and start between the trigger callbacks and Update.
 */
using UnityEngine;

public class GeometryHideSection : MonoBehaviour {
    
    [System.Serializable]
    public class FadeableObject {
        public MeshRenderer geometry;
        public Material normalMaterial;
        public Material transparentMaterial;
    }

    public FadeableObject[] targetObjects;
    public float fadeTime = 0.25f;

    float _startTime;
    float _lerpTarg;
    float _lerpStart;
    bool _fading;

    void OnTriggerEnter(Collider other) {
        // Any collider counts, with no tag filter. A fade-out starts only when idle or while
        // fading in, so a second entry during a fade-out does not restart it.
        if (!_fading || _lerpTarg == 1f) {
            _startTime = Time.time;
            _lerpTarg = 0f;
            _lerpStart = 1f;
            _fading = true;

            for (int i = 0; i < targetObjects.Length; i++ ) {
                if(targetObjects[i].geometry == null) {
                    continue;
                }

                if(targetObjects[i].transparentMaterial == null) {
                    continue;
                }
                targetObjects[i].geometry.material = targetObjects[i].transparentMaterial;
            }
        }
    }

    void OnTriggerExit(Collider other) {
        // Likewise, a fade-in starts only when idle or while fading out.
        if (!_fading || _lerpTarg == 0f) {
            
            for (int i = 0; i < targetObjects.Length; i++) {
                if (targetObjects[i].geometry == null) {
                    continue;
                }
                // Renderers are switched back on because a completed fade-out disabled them.
                targetObjects[i].geometry.enabled = true;
            }
            _startTime = Time.time;
            _lerpTarg = 1f;
            _lerpStart = 0f;
            _fading = true;
        }
    }

    void Update() {
        if(targetObjects == null) { return; }

        if (_fading) {
            // Example: fadeTime 0.25 and 0.1 seconds elapsed give t 0.4, so a fade-out sets alpha
            // to 0.6.
            float t = (Time.time - _startTime) / (fadeTime);
            float l = Mathf.Lerp(_lerpStart, _lerpTarg, t);
            // Once t reaches 1 the final state is applied instead of writing a last alpha.
            if (t >= 1f) {
                if (_lerpTarg == 1f) {
                    for (int i = 0; i < targetObjects.Length; i++) {
                        if (targetObjects[i].geometry == null) {
                            continue;
                        }
                        if (targetObjects[i].normalMaterial == null) {
                            continue;
                        }
                        targetObjects[i].geometry.sharedMaterial = targetObjects[i].normalMaterial;
                    }
                }
                else if (_lerpTarg == 0f) {
                    for (int i = 0; i < targetObjects.Length; i++) {
                        if (targetObjects[i].geometry == null) {
                            continue;
                        }
                        targetObjects[i].geometry.enabled = false;
                    }
                }
                _fading = false;
            }
            else {
                for (int i = 0; i < targetObjects.Length; i++) {
                    if (targetObjects[i].geometry == null) {
                        continue;
                    }
                    // Only the alpha of the material's "_Color" property changes; the RGB values
                    // are kept.
                    Color tempColor = targetObjects[i].geometry.material.GetColor("_Color");
                    tempColor.a = l;
                    targetObjects[i].geometry.material.SetColor("_Color", tempColor);
                }
            }
        }
    }
}
