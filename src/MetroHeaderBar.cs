/*
 * Awake publishes the bar as Instance; Start and UpdateBar copy silver from MetroData and stars
 * from PlayerValues. Update polls MetroUISlider each frame and reloads the breadcrumb template
 * only when the current panel's name changes. Replacers persist across panels, so a key set once
 * fills later templates too.
 */
using UnityEngine;
using System.Collections.Generic;

// The bar over every panel: the player's silver and stars, the breadcrumbs of the panel shown (its MetroPanelData,
// with {key} parts replaced by SetReplacer), and the home and back buttons.
[AddComponentMenu("MetroUI/Header Bar")]
public class MetroHeaderBar : MonoBehaviour
{
	public static MetroHeaderBar Instance;

	public int Silver;

	public UILabel silverLabel;
	public UILabel starsLabel;
	public UILabel breadcrumbsLabel;
	public GameObject[] navButtons;

	private Dictionary<string, string> replacers = new Dictionary<string, string>();
	private string shownPanel = string.Empty;
	private string breadcrumbs = string.Empty;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		UpdateBar();
	}

	void Update()
	{
		// Redrawn every frame, so a value written straight into Silver shows without UpdateBar;
		// the stars label does not.
		silverLabel.text = string.Empty + Silver;

		string panel = MetroUISlider.Instance.GetCurrPanel();
		if (panel != shownPanel)
		{
			shownPanel = panel;
			breadcrumbs = string.Empty;
			MetroTab tab = MetroUISlider.Instance.GetTab(MetroUISlider.Instance.GetCurrTab());
			Transform child = tab.tab.transform.FindChild(panel);
			// A panel without MetroPanelData gets empty breadcrumbs.
			if (child != null && child.GetComponent<MetroPanelData>() != null)
			{
				breadcrumbs = child.GetComponent<MetroPanelData>().breadcrumbs;
			}
			ShowBreadcrumbs();
		}
	}

	public void UpdateBar()
	{
		Silver = MetroData.Instance.Silver;
		silverLabel.text = string.Empty + Silver;
		starsLabel.text = string.Empty + PlayerValues.totalStars;
	}

	public void SetNavButtonsEnabled(bool enable)
	{
		for (int i = 0; i < navButtons.Length; i++)
		{
			navButtons[i].collider.enabled = enable;
			UISprite sprite = navButtons[i].GetComponent<UISprite>();
			if (sprite != null)
			{
				sprite.color = enable ? Color.white : Color.grey;
			}
		}
	}

	public void SetReplacer(string key, string replacement)
	{
		replacers[key] = replacement;
		ShowBreadcrumbs();
	}

	private void ShowBreadcrumbs()
	{
		string crumbs = breadcrumbs;
		foreach (KeyValuePair<string, string> replacer in replacers)
		{
			// Each key replaces every occurrence of {key}; for example, key "squad" with "Alpha"
			// turns "Squads > {squad}" into "Squads > Alpha", and unmatched tags stay literal.
			crumbs = crumbs.Replace("{" + replacer.Key + "}", replacer.Value);
		}
		breadcrumbsLabel.text = crumbs;
	}
}
