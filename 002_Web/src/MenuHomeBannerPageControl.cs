/*
 * Holds the shared banner page list and builds one page symbol per page under the given transform,
 * but only when there are at least two pages. With fewer pages, SymbolCount is 0 and no symbol
 * object exists. Update forwards the front page index to the symbols, and SetupPosition lays them
 * out in a row centred on zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuHomeBannerPageControl {

	private MenuPageSymbol symbol_;						// ページ アイコン制御
	private List<MenuHomePageBannerImage> image_;		// バナー画像

	private int symbolCount_;							// シンボルの個数

	public MenuHomeBannerPageControl( List<MenuHomePageBannerImage> bannerImage, Transform trans )
	{
		// バナー画像を保持
		image_ = bannerImage;

		// シンボルの数.
		symbolCount_ = image_.Count;
		// A single page needs no symbols, so a count of 0 or 1 both give 0.
		if( symbolCount_ <= 1 ) {
			symbolCount_ = 0;
		}

		// ページが無い場合はここで処理を終わり
		if( symbolCount_ == 0 ) {
			return;
		}

		// シンボルのプレハブを取得.
		GameObject objSymbol = ResourceLoader.Load<GameObject>( "UI/_Common/PageControl", ResourceLoader.DataFolder.Root );

		// シンボルのサイズを取得.
		GameObject objLight = objSymbol.transform.Find( "Light" ).gameObject;
		UnityEngine.UI.Image imgLight = objLight.GetComponent<UnityEngine.UI.Image>();
		int onesSize = imgLight.sprite.texture.width;

		symbol_ = new MenuPageSymbol();
		for( int i = 0; i < symbolCount_; i++ ) {
			// シンボルを生成する.
			PageSymbol.Add( trans, objSymbol );
		}
	}

	public MenuPageSymbol PageSymbol
	{
		get
		{
			return symbol_;
		}
	}

	public int SymbolCount
	{
		get
		{
			return symbolCount_;
		}
	}

	public List<MenuHomePageBannerImage> BannerImage
	{
		get
		{
			return image_;
		}
	}

	// 更新処理.
	public void Update( int index )
	{
		// symbol_ is null when no symbols were built.
		if( PageSymbol == null ) {
			return;
		}

		// 一番手前のシンボルを更新
		PageSymbol.Update( index );
	}

	// 位置設定.
	private void SetupPosition( int width, bool isOdd )
	{
		var symbol = PageSymbol.Symbol;

		int half = symbol.Count >> 1;
		int shiftX = 0;
		int leftEnd = half;
		int rightBegin = half + 1;
		// An even count is shifted by half a width so the row stays centred. With width 20 and
		// four symbols, x is -30, -10, 10 and 30; with three symbols, x is -20 and 20 and the
		// middle symbol keeps its position.
		if( !isOdd ) {
			shiftX = width >> 1;
			leftEnd = half - 1;
			rightBegin = half;
		}

		for( int i = 0; i < half; i++ ) {
			int index = ( leftEnd - i );
			int x = index * -width;
			symbol[i].Root.localPosition = new Vector3( x - shiftX, 0.0f, 0.0f );
		}

		for( int i = rightBegin; i < symbol.Count; i++ ) {
			int index = ( i - half );
			int x = index * width;
			symbol[i].Root.localPosition = new Vector3( x + shiftX, 0.0f, 0.0f );
		}
	}
}
