/*
 * Empty component that adds a Widget Container entry to NGUI's menu.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Widget Container")]
public class UIWidgetContainer : MonoBehaviour {}
