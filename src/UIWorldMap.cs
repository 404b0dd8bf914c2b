/*
 * Switches a map window between a world view and a single scene's sub-map, chosen by the scene ID
 * passed to reset, where 0 means the world view. Awake gives each world-view button a scene ID to
 * send. The sub-map view loads that scene's config, places a marker for the local player and fills
 * pooled menu rows and map icons for each MissionTemplate in combineScene.B(). While the viewed
 * scene is the current one, Update keeps the player marker and the path-destination marker
 * following the player. Clicking the map image collects the icons within 15 units into a pop-up
 * menu. Choosing a row from either the list or the pop-up calls findNpc with the stored key.
 */
using UnityEngine;

using System.Collections.Generic;

using Game;
using App.Net;
using App.Codecs;
using App.PetPlacement;
using StringResources;

[AddComponentMenu("Scripts/GUI/Single/UIWorldMap")]
public class UIWorldMap : IBaseUI<UIWorldMap> 
{
    //--world map
    public Transform m_groupWorldMap;

    /// <summary>
    /// Button i receives m_listSubMapID[i] in Awake, so this array must not hold more buttons than
    /// the ten IDs.
    /// </summary>
    public UIButtonMessage[] m_listSubMap;

    //--sub map
    public Transform		m_groupSubMap;
    public UISprite			m_imgSubMap;

    /// <summary>
    /// Read from the map image's local scale in Awake and passed as the map extent to every
    /// worldPosToUIPos call.
    /// </summary>
    float m_subMapWidth;
    float m_subMapHeight;

    public Transform        m_groupNpcList;
    public UIDraggablePanel m_npcListPanel;

    public UISprite m_selfNav;
    public UILabel  m_selfNavDest;

    ushort[]    m_listSubMapID = { 101, 102, 103, 12,
                                   104, 106, 105, 107,
                                   11, 108 };    

	/// <summary>
	/// 0 means the world view. Any other value is the scene shown, and it is compared with the
	/// current scene to decide whether the live markers appear.
	/// </summary>
	ushort      m_viewSceneID = 0;
	
    /// <summary>
    /// Pools that grow and never shrink. Menu row i and icon i always belong to the same entry.
    /// </summary>
    List<NormalMenuItem>   m_listNpcMenu = new List<NormalMenuItem>();
    List<UISprite>         m_listNpcNav  = new List<UISprite>();

    protected override void Awake()
    {
        base.Awake();

        int count = m_listSubMap.Length;
        for( int i=0 ; i<count ; ++i )
        {
            m_listSubMap[i].functionParam = m_listSubMapID[i];
        }
        Vector3 imgSubMapScale = m_imgSubMap.transform.localScale;
        m_subMapWidth = imgSubMapScale.x;
        m_subMapHeight = imgSubMapScale.y;
    }

    void Start() 
    {
        UIManager.Instance.regeditSceneReleaseUI(gameObject);
        UIManager.Instance.regeditLocalEvent(this);
    }

    public override void reset( params object[] values ) 
	{
		if( null != values && values.Length > 0 )
		{
			// values[0] must be a boxed ushort; unboxing any other type throws
			// InvalidCastException. Calling reset with no arguments, as onOpenWorldMap does,
			// selects the world view.
			m_viewSceneID = (ushort)values[0];
		}
		else
		{
			m_viewSceneID = 0;
		}

        if (0 == m_viewSceneID )
        {
            //--world map
            m_title.text = StringTable.GZ();

            m_groupWorldMap.gameObject.SetActive(true);
            m_groupSubMap.gameObject.SetActive(false);
            m_groupNpcList.gameObject.SetActive(false);
        }
        else
        {
            //--sub map
            m_groupWorldMap.gameObject.SetActive(false);
            m_groupSubMap.gameObject.SetActive(true);
            m_groupNpcList.gameObject.SetActive(true);

            resetSubMap();
        }
	}

    void resetSubMap()
    {
        //(sub map) self nav
        Player localPlayer = SceneMng.Instance.m_localPlayer;

        // The row result is used without a null check. onOpenSubMap checks HasRow before calling
        // reset.
        SceneConfig combineScene = Singleton<TableLoader>.Instance.GetRow<SceneConfig>(m_viewSceneID);
        m_title.text = combineScene.arv;
        m_imgSubMap.spriteName = combineScene.b;
        Vector3 worldPosIsoMetric = SceneMng.Instance.worldPosToUIPos(m_viewSceneID, localPlayer.m_cachedTransform.position, m_subMapWidth, m_subMapHeight);
        worldPosIsoMetric.z = -0.01f;
        m_selfNav.MakePixelPerfect();
        m_selfNav.cachedTransform.localPosition = worldPosIsoMetric;

        //(sub map)multi choice menu
        //create menu item
        int listNpcViewCount = combineScene.B().Count;
        // Only the shortfall is created. Extra pooled rows from a larger scene are hidden below
        // rather than destroyed.
        int increaseCount = listNpcViewCount - m_listNpcMenu.Count;
        if( increaseCount > 0  )
        {
            for( int i=0 ; i<increaseCount ; ++i )
            {
                // Each row is 160 by 40 and is parented to the drag panel. Its click goes back to
                // this gameObject through the StringTable.Gz() handler name, carrying
                // callBackParam.
                NormalMenuItem menuItem = NormalMenuItem.dynamicCreate(string.Empty
                                                                       , m_back.depth + 1
                                                                       , true, m_npcListPanel.panel.cachedTransform
                                                                       , Vector3.zero, new Vector2( 160.0f, 40.0f) 	//--item size
                                                                       , 20.0f
                                                                       , true						        //--with partition line
                                                                       ,gameObject, StringTable.Gz(),(object)(ushort)0,string.Empty,string.Empty,string.Empty,string.Empty
                                                                       );

                m_listNpcMenu.Add(menuItem);

                // Icons sit under the sub-map group, one depth above the map image, so they draw
                // over it.
                UISprite nav = (new GameObject(StringTable.eY())).AddComponent<UISprite>();
                nav.gameObject.layer = 8;
                nav.atlas = UIManager.Instance.m_uiAtlas;
                nav.spriteName = StringTable.eY();
                nav.depth = m_imgSubMap.depth + 1;
                nav.cachedTransform.parent = m_groupSubMap;
                nav.MakePixelPerfect();
                m_listNpcNav.Add(nav);
            }
        }

        //display
		int listAllCount = m_listNpcMenu.Count;
        for( int i=0; i<listAllCount ; ++i )
        {
            NormalMenuItem menuItem = m_listNpcMenu[i];
            UISprite iconNav = m_listNpcNav[i];
            // Example: with 3 entries and a pool of 5, rows and icons 0..2 are shown and 3..4 are
            // switched off. Active icons therefore always form a prefix of the pool.
            if( i < listNpcViewCount)
            {
                //--visble
                menuItem.gameObject.SetActive(true);
                // Rows are spaced 42 units apart, which is the 40-unit row height plus 2.
                menuItem.cacheTrans.localPosition = new Vector3(0.0f,(float)(i*(-42)),0.0f );
                
                MissionTemplate combineNpc = combineScene.B()[i];

                menuItem.label.text = Singleton<MissionManager>.Instance.GetMissionCategoryText(combineNpc.anl, false) + combineNpc.A();
                // Stores the entry's anl key. onClickFunNpcMenu receives it, and onClickSubMap
                // unboxes it as ushort, then uses it both as a MissionTemplate row key and as the
                // findNpc argument.
                menuItem.callBackParam = combineNpc.anl;

                //--nav
                iconNav.gameObject.SetActive(true);

                string iconName = Singleton<MissionManager>.Instance.GetMissionCategoryText(combineNpc.anl, true);
                // An empty icon name falls back to the default sprite at its natural size. A named
                // icon is shrunk to 40 percent after MakePixelPerfect.
                if(  string.IsNullOrEmpty(iconName) )
                {
                    iconNav.spriteName = StringTable.eY();
                    iconNav.MakePixelPerfect();
                    
                }
                else
                {
                    iconNav.spriteName      = iconName;
                    iconNav.MakePixelPerfect();

                    Vector3 iconScale = iconNav.cachedTransform.localScale;
                    iconScale.x *= 0.400f;
                    iconScale.y *= 0.400f;
                    iconNav.cachedTransform.localScale = iconScale;
                }

                worldPosIsoMetric = SceneMng.Instance.worldPosToUIPos(m_viewSceneID, combineNpc.ant , m_subMapWidth, m_subMapHeight );
                iconNav.cachedTransform.localPosition = worldPosIsoMetric;
            }
            else
            {
                menuItem.gameObject.SetActive(false);
                iconNav.gameObject.SetActive(false);
            }
        }

        // Resets the NPC list's scroll position each time the sub-map is rebuilt.
        m_npcListPanel.SetDragAmount( 0.5f, 0.0f, false );

        // The player marker is shown only when the viewed scene is the one the player is in.
        m_selfNav.gameObject.SetActive( m_viewSceneID == SceneMng.Instance.m_curSceneID );
    }

    void Update()
    {
        //updata self nav 
        if (m_viewSceneID == SceneMng.Instance.m_curSceneID)
        {
            Player localPlayer = SceneMng.Instance.m_localPlayer;
            // Recomputed every frame, so the marker's position and rotation follow the local
            // player while the sub-map for the current scene is open.
            Vector3 worldPosIsoMetric = SceneMng.Instance.worldPosToUIPos( m_viewSceneID, localPlayer.m_cachedTransform.position , m_subMapWidth, m_subMapHeight );
            worldPosIsoMetric.z = -0.01f;
            m_selfNav.cachedTransform.localPosition = worldPosIsoMetric;

            m_selfNav.cachedTransform.localRotation = SceneMng.Instance.worldDirToUIDir(localPlayer.m_cachedTransform.rotation);

            //destinatio
            if(( null != localPlayer.m_curSubPathPoint )
                && (!localPlayer.m_reachSubPathPoint )
                && ( localPlayer.m_curSubPathPoint.a == m_viewSceneID ) )
            {
                m_selfNavDest.gameObject.SetActive(true);

                Vector3 finalDestWorldPos = localPlayer.m_curSubPathPoint.ali;
                // When B is non-zero, GetOrCreateNpc(B, false) is consulted. If it returns an
                // entry, its live component position replaces ali, or SpawnData.akj does when
                // there is no component.
                if( 0 != localPlayer.m_curSubPathPoint.B )
                {
                    NpcEntry destParackour = Singleton<SceneNpcManager>.Instance.GetOrCreateNpc(localPlayer.m_curSubPathPoint.B, false );
                    if( null != destParackour )
                    {
                        finalDestWorldPos = ( null != destParackour.NpcComponent ) ? destParackour.NpcComponent.m_cachedTransform.position : destParackour.SpawnData.akj;
                    }
                    
                }

                Vector3 destDispPos = SceneMng.Instance.worldPosToUIPos( localPlayer.m_curSubPathPoint.a, finalDestWorldPos , m_subMapWidth, m_subMapHeight);
                m_selfNavDest.cachedTransform.localPosition = destDispPos;
            }
            else
            {
                m_selfNavDest.gameObject.SetActive(false);
            }
        }
        else
        {
            m_selfNavDest.gameObject.SetActive(false);
        }
    }

    //---local message---
    public override void onLocalProtocol( ResultCode code, params object[] values )
    {
        // Messages are ignored while the window is hidden, so a refresh does not rebuild an
        // invisible sub-map.
        if ( !isShow() )
        {
            return;
        }
        
        switch (code)
		{
            case ResultCode.Refresh:
            case ResultCode.RefreshAlt:
            case ResultCode.RefreshAll:
                // All three refresh codes rebuild the sub-map, but only while a sub-map is being
                // viewed.
                if (0 != m_viewSceneID)resetSubMap();
                break;
		}
    }

    //---btn call function---
    void onClose()
    {
        hide();
    }

    void onOpenWorldMap()
    {
        reset();
    }

    void onOpenSubMap(ushort sceneID)
    {
        // An ID with no SceneConfig row shows a tip and leaves the current view unchanged.
        if(!Singleton<TableLoader>.Instance.HasRow<SceneConfig>(sceneID))
        {
            Text2DMng.Instance.addText2DTip(StringTable.gA(), 28);
            return;
        }

        reset( sceneID );
    }

    void onReturnCurMap()
    {
        reset( SceneMng.Instance.m_curSceneID );
    }

    void onClickFunNpcMenu(ushort npcOrHidden )
    {
        SceneMng.Instance.m_localPlayer.findNpc(npcOrHidden, null, string.Empty, null, true);
    }

    void onClickSubMap()
    {
        //seek close npc
        Rect resultRect = GameTime.A( m_imgSubMap );
        Vector2 clickWorldPos = GameTime.A(true);
        if( resultRect.Contains(clickWorldPos) )
        {
            Vector2 relativePos = clickWorldPos;
            relativePos.x -= resultRect.x;
            relativePos.y -= resultRect.y;
            relativePos.x = relativePos.x - resultRect.width * 0.5f;
            relativePos.y = resultRect.height * 0.5f - relativePos.y;

            // Distances are compared squared, so this is a 15-unit radius around the click.
            float searchDist = 15.0f * 15.0f;
            List<NormalMenuItem> listSearchResult = new List<NormalMenuItem>();
            int npcCount = m_listNpcNav.Count;
            for (int i = 0; i < npcCount; ++i)
            {
                UISprite npcNav = m_listNpcNav[i];
                if (!npcNav.gameObject.activeSelf)
                {
                    // Stopping at the first inactive icon relies on resetSubMap keeping active
                    // icons at the front of the pool.
                    break;
                }
                Vector2 res = npcNav.cachedTransform.localPosition;
                if( Vector2.SqrMagnitude( relativePos - res ) > searchDist )
                {
                    continue;
                }

                NormalMenuItem normalMenu = m_listNpcMenu[i];
                listSearchResult.Add( normalMenu );
            }

            // The pop-up is cleared before any options are added, so it lists only this click's
            // matches.
            UIPopMenu.Instance.reset();

            int searchCount = listSearchResult.Count;
            for (int i = 0; i < searchCount; ++i)
            {
                NormalMenuItem normalMenu = listSearchResult[i];
                ushort npcOrHidden = (ushort)normalMenu.callBackParam;
                MissionTemplate combineNpc = Singleton<TableLoader>.Instance.GetRow<MissionTemplate>(npcOrHidden);
                if (null == combineNpc)
                {
                    // Entries whose key has no MissionTemplate row are left out of the pop-up.
                    continue;
                }
                UIPopMenu.Instance.addOption( normalMenu.label.text, gameObject, StringTable.Gz(), (object)npcOrHidden, true, true,false );  
            }

            UIPopMenu.simpleShow( );
        }
    }
}
