/*
 * Ordered list of sections with a cursor that starts before the first one, so ActiveSection is
 * null until MoveToNextSection has run once. Length is fixed at construction as the sum of
 * straight distances between consecutive section destinations.
 */
using System.Collections.Generic;
using UnityEngine;

public class Route
{
    private readonly List<RouteSection> sections;
    private float length;
    private int activeSectionIndex = -1;

    public RouteSection ActiveSection
    {
        get
        {
            if ((activeSectionIndex >= 0) && (activeSectionIndex < sections.Count))
            {
                return sections[activeSectionIndex];
            }
            return null;
        }
    }

    public RouteSection NextSection
    {
        get
        {
            var nextIndex = activeSectionIndex + 1;
            if ((nextIndex >= 0) && (nextIndex < sections.Count))
            {
                return sections[nextIndex];
            }
            return null;
        }
    }

    public float Length
    {
        get
        {
            return length;
        }
    }

    public Route(List<RouteSection> sections)
    {
        this.sections = sections;
        this.activeSectionIndex = -1;
        this.length = 0;

        Vector3? previousWorldPoint = null;
        foreach (var section in sections)
        {
            if (previousWorldPoint != null)
            {
                // The first section adds nothing since no start point is known here; e.g.
                // destinations (0,0,0), (3,4,0), (3,4,2) give 5 + 2 = 7.
                length += (section.DestinationWorldPoint - (Vector3)previousWorldPoint).magnitude;
            }
            previousWorldPoint = section.DestinationWorldPoint;
        }
    }

    public void MoveToNextSection()
    {
        // No upper check; once past the end, both section properties return null.
        activeSectionIndex++;
    }
}
