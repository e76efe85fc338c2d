/*
 * Marker chapter type; HelpMenu picks the gallery layout by this exact type name.
 */
using UnityEngine;

public class GalleryHelpChapter : HelpChapterDescriptor {
}
