/*
 * Keeps a particle system's particles moving with a parent transform, and can hide particles that
 * fall outside an NGUI soft-clip panel. Start caches the parent, the particle system and a
 * particle buffer, then captures the panel's clip rectangle through RefreshParentPanel. Each
 * LateUpdate adds the parent's movement since the previous frame to every live particle, then
 * blanks any particle outside the clip rectangle. Update can separately stop or restart the system
 * when its screen position lies far off screen.
 */
using System;
using UnityEngine;

public class ParticleToParentSpace: MonoBehaviour
{
    public bool enableOptimize = false;
    public bool enableConvert = true;
    public bool enableClipToParentPanel = true;

    [SerializeField]
    private Transform mParentTransform = null;
    private ParticleSystem mParticleSystem = null;
    private Vector3 lastWorldPosition = Vector3.zero;
    private Vector3 deltaWorldPosition = Vector3.zero;
    private ParticleSystem.Particle[] mParticleArray;

    private UIPanel mPanel = null;
    /// <summary>
    /// World-space clip bounds, captured once by RefreshParentPanel; call it again if the panel
    /// moves or resizes.
    /// </summary>
    private float clipX1, clipX2, clipY1, clipY2;
    private bool isNeedToClip = false;

    /// <summary>
    /// Off-screen margins used by Update: with screenWidth 1280 and contentWidth 1000, an x below
    /// -1000 or above 2280 counts as off screen. The screen size is read once in Start.
    /// </summary>
    int screenWidth = 1000;
    int screenHeight = 1000;
    int contentWidth = 1000;
    int contentHeight = 1000;

    public Transform ParentTransform
    {
        get
        {
            return mParentTransform;
        }
        set
        {
            mParentTransform = value;
        }
    }

    void Start()
    {
        if(mParentTransform==null)
        {
            mParentTransform = transform.parent;
        }

        mParticleSystem = particleSystem;
        if(mParticleSystem == null)
        {
            Debug.LogError("ParticleToParentSpace : cannot find ParticleSystem");
        }

        isNeedToClip = false;
        lastWorldPosition = mParentTransform.position;
        // The buffer holds maxParticles entries, so GetParticles can later return every live
        // particle.
        mParticleArray = new ParticleSystem.Particle[mParticleSystem.maxParticles];

        RefreshParentPanel();
        screenWidth = Screen.width;
        screenHeight = Screen.height;
    }

    /// <summary>
    /// This only turns clipping on. Start resets isNeedToClip before its first call, and a later
    /// call without a soft-clip panel leaves the previous bounds and flag unchanged. worldCorners 0
    /// and 2 are the panel's bottom-left and top-right corners.
    /// </summary>
    public void RefreshParentPanel()
    {
        mPanel = GetComponentInParent<UIPanel>();
        if(mPanel != null && mPanel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            clipX1 = mPanel.worldCorners[0].x;
            clipX2 = mPanel.worldCorners[2].x;
            clipY1 = mPanel.worldCorners[0].y;
            clipY2 = mPanel.worldCorners[2].y;

            isNeedToClip = enableClipToParentPanel;
        }
    }

    void Update()
    {
        if(enableOptimize)
        {
            Vector3 screenPosition = Camera.main.WorldToScreenPoint(transform.position);
            if ((Convert.ToInt32(screenPosition.x) < -contentWidth
                    || Convert.ToInt32(screenPosition.x) > screenWidth + contentWidth
                    || Convert.ToInt32(screenPosition.y) < -contentHeight
                    || Convert.ToInt32(screenPosition.y) > screenHeight + contentHeight))
            {
                if(mParticleSystem.isPlaying)
                {
                    mParticleSystem.Stop();
                }
            }
            else
            {
                if(!mParticleSystem.isPlaying)
                {
                    mParticleSystem.Play();
                }
            }
        }
    }

    void LateUpdate()
    {
        // Delta example: the parent moves from (0,0,0) to (2,1,0), so each particle shifts by
        // (2,1,0) and keeps its offset from the parent.
        deltaWorldPosition = mParentTransform.position - lastWorldPosition;
        lastWorldPosition = mParentTransform.position;

        int particleCount = mParticleSystem.GetParticles(mParticleArray);
        for(int i=0; i<particleCount;i++)
        {
            if(enableConvert)
            {
                mParticleArray[i].position = mParticleArray[i].position + deltaWorldPosition;
            }

            if(isNeedToClip)
            {
                Vector3 particlePosition = mParticleArray[i].position;
                // The clip bounds are world coordinates, so positions in local space are converted
                // first.
                if(mParticleSystem.simulationSpace == ParticleSystemSimulationSpace.Local)
                {
                    particlePosition = transform.TransformPoint(mParticleArray[i].position);
                }

                if(particlePosition.x < clipX1
                        || particlePosition.x > clipX2
                        || particlePosition.y < clipY1
                        || particlePosition.y > clipY2)
                {
                    // Zero alpha hides the particle without ending its life.
                    mParticleArray[i].color = new Color(0,0,0,0);
                }
            }
        }
        // The loop edits copies of the particles, so the buffer must be written back for any
        // change to take effect.
        mParticleSystem.SetParticles(mParticleArray,particleCount);
    }
}
