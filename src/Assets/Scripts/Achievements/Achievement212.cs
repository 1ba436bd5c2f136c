/*
 * Collects distinct ragdoll parts and completes once 7 different parts are held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Achievement212 : BaseAchievement {
    static List<RagdollPart> m_parts = new List<RagdollPart>();
    static bool m_active = false;

    public Achievement212() { }

    public override void Init() {
        m_curProgress = 0;
        m_maxProgress = 7;
        m_active = false;
        m_parts.Clear();
    }

    public override void Update() {
        // Parts are accepted only after the first Update following Init, since Init clears this
        // flag; duplicates are skipped by Contains, so hitting one part twice counts once.
        m_active = true;
        m_curProgress = m_parts.Count;
        if(m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }

    public static void AddPart(RagdollPart part) {
        if(m_active && !m_parts.Contains(part)) {
            m_parts.Add(part);
        }
    }

}
