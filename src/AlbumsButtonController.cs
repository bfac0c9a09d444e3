/*
 * Builds one album button per entry in SongList.danceTree.Albums and forwards show, update and
 * exit calls to all of them. Init must run before the other methods, since they index into the
 * Buttons array it fills. The overload of AnimOut that takes a center index staggers the exit
 * outward from that button.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumsButtonController : MonoBehaviour
{
	public AlbumButtonController Prefab;
	AlbumButtonController[] Buttons;
	public Transform CenterPosition;
	public AnimationCurve MoveToCenterCurve;

	bool initialized;

	void Awake()
	{
	}

	public void Init()
	{
		// The guard makes repeated Init calls harmless, so buttons are never instantiated twice.
		if (initialized) return;
		initialized = true;
		// The prefab stays in the scene as an inactive template, and clones are made from it.
		Prefab.gameObject.SetActive(false);
		Buttons = new AlbumButtonController[SongList.danceTree.Albums.Length];
		for (int i = 0; i < SongList.danceTree.Albums.Length; i++)
		{
			var Button = Instantiate(Prefab, transform, false);
			// The loop index becomes the button's AlbumID, so Buttons[i] always matches Albums[i].
			Button.AlbumID = i;
			Button.Init();
			Buttons[i] = Button;
		}

	}

	public void Show()
    {
		for (int i = 0; i < SongList.danceTree.Albums.Length; i++)
		{
			Buttons[i].Show();
		}
	}

	public void AnimOut()
	{
		for (int i = 0; i < SongList.danceTree.Albums.Length; i++)
		{
			Buttons[i].AnimOut();
		}
	}

    public void UpdateView()
    {
		for (int i = 0; i < SongList.danceTree.Albums.Length; i++)
		{
			Buttons[i].UpdateView();
		}
	}
	/// <summary>
	/// Buttons on each side of the center leave in waves 0.13 s apart, and the center button itself
	/// is not animated. Example: with 5 albums and center 2, buttons 1 and 3 start at 0 s and
	/// buttons 0 and 4 start at 0.13 s.
	/// </summary>
	public void AnimOut(int CenterIndex)
	{
		int index = CenterIndex - 1;
		int step = 0;
		while (index >= 0)
		{
			// A fresh copy is taken on each pass so each delayed lambda keeps its own index and
			// not the final value of the changing loop variable.
			int buttonIndex = index;
			StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
			{
				Buttons[buttonIndex].ActiveButton.AnimOut();
			}, step * 0.13f));
			index -= 1;
			step += 1;
		}
		index = CenterIndex + 1;
		step = 0;
		while (index < SongList.danceTree.Albums.Length)
		{
			int buttonIndex = index;
			StartCoroutine(FuncGO.delayCoroutineRealtime(() =>
			{
				Buttons[buttonIndex].ActiveButton.AnimOut();
			}, step * 0.13f));
			index += 1;
			step += 1;
		}
	}
}
