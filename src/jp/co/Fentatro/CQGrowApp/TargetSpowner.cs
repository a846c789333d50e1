/*
 * Creates and removes the scene's target models, each group under its own holder object: enemies,
 * owned characters, captured and bonus targets, collection-book figures, level-up characters and
 * stage objects. Awake gathers spawn points from holder children. Update tops up enemies while
 * fewer exist than ExpItemManager reports in stock, except while a route is being chosen. Spawn
 * methods go through private Spown overloads that instantiate, parent and set up the
 * TargetController, then adjust tag, layer, animation and scale. A bonus counter rises in
 * BonusSpown and falls in BonusHitAction and BonusClear.
 */
using System.Collections.Generic;
using UnityEngine;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
	public class TargetSpowner : MonoBehaviour
	{
		[SerializeField]
		private GameObject enemySpownPositionHolder;
		[SerializeField]
		private GameObject characterSpownPositionHolder;
		[SerializeField]
		private GameObject bonusSpownPositionHolder;
		[SerializeField]
		private Transform levelUpCharacterSpownPosition;
	
		private List<Transform> enemySpownPositions;
		private List<Transform> characterSpownPositions;
		private List<Transform> bonusSpownPositions;
	
		[SerializeField]
		private GameObject EnemyHolder;
		[SerializeField]
		private GameObject CharacterHolder;
		[SerializeField]
		private GameObject CaptureCharacterHolder;
		[SerializeField]
		private GameObject BonusCharacterHolder;
		[SerializeField]
		private GameObject CollectionField;
		[SerializeField]
		private GameObject StageHolder;
	
		[SerializeField]
		private bool enemyIsMovable;
		[SerializeField]
		[Range(-10,10)]
		private float enemySpownableRange;
	
		/// <summary>
		/// Bonus targets counted as alive; BonusSpown refuses to spawn once this reaches
		/// bonusTargetMax.
		/// </summary>
		private int _bonusCount;

		[SerializeField]
		[Range(0,10.0f)]
		//ゲーム画面で怪獣を仕様する際の倍率
		private float stageScale = 1.0f;


		/// <summary>
		/// Every figure made by CollectionBookSpown, kept so UpdateCollectionBookTextures can
		/// refresh them all.
		/// </summary>
		private List<GameObject> _bookChara = new List<GameObject>();

		private void Awake()
		{
			// Child Transforms of each holder become spawn points, and their order here is the
			// order GetSpownPosition tries them in.
			enemySpownPositions = new List<Transform>(enemySpownPositionHolder.GetComponentsInChildrenWithoutSelf<Transform>());
			characterSpownPositions = new List<Transform>(characterSpownPositionHolder.GetComponentsInChildrenWithoutSelf<Transform>());
			bonusSpownPositions = new List<Transform>(bonusSpownPositionHolder.GetComponentsInChildrenWithoutSelf<Transform>());
		}

		private void Update()
		{
			if (SingletonMonoBehaviour<StoryRouteManager>.Instance.isRouteSelecting)
			{
				return;
			}
			// At most one enemy is added per frame. EnemySpown also stops at
			// smallExpItemStockLimit, so the lower of the two limits applies.
			if (CountEnemy() < SingletonMonoBehaviour<ExpItemManager>.Instance.CountStockItem())
			{
				EnemySpown();
			}
		}

		public void Reset()
		{
			// The clears run before ResetPossessionCharacter because DestroyAllCharacters collects
			// its targets when called, so characters respawned afterwards are not in the list it
			// destroys.
			BonusClear();
			CharacterClear();
			EnemyClear();
			ResetPossessionCharacter();
			StageClear();
		}



		public void ResetPossessionCharacter()
		{
			foreach (var route in SingletonMonoBehaviour<StoryRouteManager>.Instance.clearedRoute)
			{
				// Each cleared route adds its item from the level just below MaxLevel; with
				// MaxLevel 10, two cleared routes spawn their two level-9 items.
				var item = SingletonMonoBehaviour<CollectItemManager>.Instance.Get((SingletonMonoBehaviour<GameLevelManager>.Instance.MaxLevel) - 1 , route );
				CharacterSpown(item);
			}

			//ゲーム再起動時、ラスボス直前のレベルになっている際にラスボスが配置されない為に追記
			for(int i=1;i < SingletonMonoBehaviour<GameLevelManager>.Instance.Level;i++)
			{
				// Main-route items fill levels 1 up to one below the current level, stopping
				// before MaxLevel - 1. Example: Level 5 with MaxLevel 10 spawns levels 1 to 4,
				// while Level 10 spawns levels 1 to 8, and level 9 comes only from the
				// cleared-route loop above.
				if (i == (SingletonMonoBehaviour<GameLevelManager>.Instance.MaxLevel) - 1)
				{
					break;
				}
				var item = SingletonMonoBehaviour<CollectItemManager>.Instance.Get(i , StoryRouteManager.Route.Main);
				CharacterSpown(item);
			} 
		}

		private GameObject Spown(CollectionItem item, GameObject holder, Vector3 spownPosition, Vector3 centerPosition, bool isCollected = false, bool useNavMesh = false, bool worldPositionStay = true)
		{
			return Spown(item, holder, spownPosition, new Quaternion(), centerPosition, isCollected, useNavMesh, worldPositionStay);
		}

		/// <summary>
		/// A null item gives null after a warning. Otherwise the model is instantiated and parented
		/// to holder, and if it has a TargetController, that controller gets its item and center
		/// point.
		/// </summary>
		private GameObject Spown(CollectionItem item, GameObject holder, Vector3 spownPosition, Quaternion quaternion, Vector3 centerPosition, bool isCollected = false, bool useNavMesh = false, bool worldPositionStay = true,Quaternion q = new Quaternion())
		{
			if (item == null)
			{
				Debug.LogWarning("cannot spown. collection item is null.");
				return null;
			}
			var enemy = Instantiate(item.LoadModel(), spownPosition, quaternion);
			// With worldPositionStay true, the spawn point stays a world position; with false, the
			// same values become a position relative to holder.
			enemy.transform.SetParent(holder.transform, worldPositionStay);
			var controller = enemy.GetComponent<TargetController>();
			if (controller != null)
			{
				controller.CollectionItem = item;
				controller.CenterPosition = centerPosition;
				if (isCollected)
				{
					controller.SetNormal();
				}
				else
				{
					controller.SetZombie();
				}
				if (useNavMesh)
				{
					// A model spawned with useNavMesh must carry a NavMeshAgent, or this line
					// throws.
					enemy.GetComponent<NavMeshAgent>().enabled = true;
				}
			}
			return enemy;
		}

		private GameObject Spown(StageItem item, GameObject holder, Vector3 spownPosition, bool worldPositionStay = true)
		{
			if (item == null)
			{
				Debug.LogWarning("cannot spown. stage item is null.");
				return null;
			}
			var model = item.LoadModel();
			if(model == null)
			{
				return null;
			}
			var stage = Instantiate (model, spownPosition, new Quaternion());
			stage.transform.SetParent (holder.transform,worldPositionStay);

			return stage;
		}


		//敵の湧き上がり（最初の怪獣たち）
		public GameObject EnemySpown ()
		{
			if(CountEnemy() >= SingletonMonoBehaviour<ExpItemManager>.Instance.smallExpItemStockLimit)
			{
				return null;
			}
			var item = SingletonMonoBehaviour<CollectItemManager>.Instance.GetSpownableEnemy();
			// Rays start 300 units above the enemy holder, so spawn points below it are tested
			// from above.
			var source = new Vector3(enemySpownPositionHolder.transform.position.x,enemySpownPositionHolder.transform.position.y+300,enemySpownPositionHolder.transform.position.z);
			var enemyPosition = GetSpownPosition(enemySpownPositions, source);
			var enemy = Spown (item, EnemyHolder, enemyPosition, EnemyHolder.transform.position,false,true,true);
			if (enemy != null)
			{
				enemy.tag = "Target";
				enemy.SetLayer(SingletonMonoBehaviour<CameraChanger>.Instance.getOnigashimaCamera().gameObject.layer, true);
				var controller = enemy.GetComponent<TargetController>();
				controller.SetMovable(enemyIsMovable);
				Destroy(enemy.GetComponentInChildren<Animator>());

				//スケール調整
				var scale = controller.GetScale();
				enemy.transform.localScale = new Vector3(scale, scale, scale);
			}
			return enemy;
		}

		/// <summary>
		/// Returns the first point, in list order, whose ray from source hits no collider within
		/// 1000 units. Any hit along the ray counts as taken, even one beyond the point. If every
		/// ray hits, or the list is empty, the result is Vector3.zero.
		/// </summary>
		private Vector3 GetSpownPosition (List<Transform> positions, Vector3 source)
		{
			var otherPosition = Vector3.zero;
			for (var i = 0; i < positions.Count; i++)
			{
				RaycastHit hit;
				var direction = positions[i].position - source;
				//１番目の配置場所に何かないか
				if (!Physics.Raycast(source, direction, out hit,1000))
				{
					otherPosition = positions[i].position;
					break;
				}
			}

			return otherPosition;
		}

		public GameObject CharacterSpown(CollectionItem item)
		{
			if(item == null)
			{
				return null;
			}
			// Integer Random.Range excludes its upper bound, so index runs from 0 to Count - 1,
			// and the list must not be empty.
			var index = Random.Range (0, characterSpownPositions.Count);
			Vector3 spownPosition = characterSpownPositions [index].position;
			var character = Spown (item, CharacterHolder, spownPosition,CharacterHolder.transform.position, true, true, true);
			character.SetLayer(SingletonMonoBehaviour<CameraChanger>.Instance.getBaseCamera().gameObject.layer, true);
			character.GetComponent<TargetController>().SetAnimatable(true);
			return character;
		}

		public GameObject CaptureSpown(CollectionItem item, int layer, bool isCollected)
		{
			// item must not be null, because Spown would return null and the following lines would
			// throw.
			Vector3 spownPosition = CaptureCharacterHolder.transform.position;
			var character = Spown(item, CaptureCharacterHolder, spownPosition, CaptureCharacterHolder.transform.position, isCollected, false, true);
			// The Animator is disabled rather than destroyed, so the component stays on the
			// object.
			character.GetComponentInChildren<Animator>().enabled = false;
			character.SetLayer(layer, true);
			return character;
		}

		public GameObject CollectionBookSpown(CollectionItem item, int cnt)
		{
			// Figures line up along negative x, 10 units apart and lifted 0.2; for example, cnt 3
			// gives (-30, 0.2, 0).
			Vector3 spownPosition = Vector3.zero +  Vector3.left * cnt * 10.0f;
			spownPosition.y += 0.2f;

			var isCollected = item.IsCompleteItem();
			// worldPositionStay false makes that position local to CollectionField rather than a
			// world point.
			var character = Spown(item, CollectionField, spownPosition, CharacterHolder.transform.position, isCollected, worldPositionStay:false);

			// アニメーション不要
			Destroy(character.GetComponentInChildren<Animator>());

			// スケール調整
			var controller = character.GetComponent<TargetController>();
			var scale = controller.GetCollectionBookScale();
			character.transform.localScale = new Vector3(scale, scale, scale);

			// カメラに写すためにレイヤーをセット
			character.SetLayer(SingletonMonoBehaviour<CameraChanger>.Instance.getBaseCamera().gameObject.layer, true);

			// 生成済みキャラを保持しておく(一覧生成用)
			_bookChara.Add(character);
			return character;
		}

		/**
		 * コレクションブックの図鑑状態を全て更新する
		 */
		public void UpdateCollectionBookTextures()
		{
			foreach (var chara in _bookChara)
			{
				var controller = chara.GetComponent<TargetController>();
				var item = controller.CollectionItem;
				// Refreshes each figure from its item's current completion, using the same rule
				// CollectionBookSpown applies at creation.
				if (item.IsCompleteItem())
				{
					controller.SetNormal();
				}
				else
				{
					controller.SetZombie();
				}
			}
		}

		//ボーナスターゲットの出現
		//１個やられると１個出現する
		//こちらは画面横から出現となるのでスポーン場所が異なる
		public void BonusSpown(CollectionItem item)
		{
			if (item == null)
			{
				return;
			}
			if(_bonusCount >= SingletonMonoBehaviour<MasterDataManager>.Instance.GameSystem.bonusTargetMax)
			{
				//ボーナスターゲット残存量が上限に達しているので表示しない
				return;
			}
			var source = new Vector3(-1000,100,0);
			var enemyPosition = GetSpownPosition(bonusSpownPositions, source);
			var enemy = Spown (item, BonusCharacterHolder, enemyPosition, Quaternion.Euler(0, 180, 0), BonusCharacterHolder.transform.position, false, true, true);
			enemy.tag = "Target";
			enemy.SetLayer(SingletonMonoBehaviour<CameraChanger>.Instance.getBonusCamera().gameObject.layer, true);
			Destroy(enemy.GetComponentInChildren<Animator>());
			var controller = enemy.GetComponent<TargetController>();
			controller.SetMovable(false);
			
			//スケール調整
			var scale = controller.GetScale();
			enemy.transform.localScale = new Vector3(scale, scale, scale);

			//ボーナスターゲット数加算
			_bonusCount++;
		}


		public GameObject LvupCharacterSpown(CollectionItem item)
		{
			if(item == null)
			{
				return null;
			}
			// Parented to this spawner itself. isCollected defaults to false, so the character
			// starts in the zombie state.
			var ret = Spown(item, gameObject, levelUpCharacterSpownPosition.position, CharacterHolder.transform.position, useNavMesh:true, worldPositionStay:true);
			ret.SetLayer(SingletonMonoBehaviour<CameraChanger>.Instance.getBaseCamera().gameObject.layer, true);
			ret.transform.localScale *= this.stageScale;
			Destroy(ret.GetComponentInChildren<Animator>());
			return ret;
		}

		public void BonusClear()
		{
			DestroyAllCharacters(BonusCharacterHolder);
			_bonusCount = 0;
		}
	
		public void EnemyClear()
		{
			DestroyAllCharacters(EnemyHolder);
		}
	
		public void CharacterClear()
		{
			DestroyAllCharacters(CharacterHolder);
		}
		
		public void StageClear()
		{
			DestroyAllCharacters(StageHolder);
		}

		/**
	 	* 子を全て削除
	 	*/
		private void DestroyAllCharacters(GameObject characters)
		{
			// Only active objects carrying a TargetController are found, so while a holder is
			// hidden with SetActive(false), nothing under it is destroyed. Unity's Destroy takes
			// effect at the end of the frame.
			var targets = characters.GetComponentsInChildren<TargetController> ();
			foreach (var target in targets)
			{
				Destroy (target.gameObject);
			}
		}
	
		public void BonusHitAction (int count = 1)
		{
			// Nothing clamps the counter, so subtracting more than were spawned leaves it below
			// zero.
			_bonusCount -= count;
		}



		//メインキャラの非表示
		public void CharacterDisActive()
		{
			CharacterHolder.SetActive(false);
		}

		//メインキャラの表示
		public void CharacterActive()
		{
			CharacterHolder.SetActive(true);
		}

		//都市オブジェクト非表示
		public void StageDisActive()
		{
			StageHolder.SetActive(false);
		}

		//都市オブジェクト表示
		public void StageActive()
		{
			StageHolder.SetActive(true);
		}


		//敵キャラ（怪獣たちの最初の湧き上がり）
		public int CountEnemy ()
		{
			// Counts every direct child, including ones passed to Destroy this frame, since
			// removal waits until the frame ends.
			return EnemyHolder.transform.childCount;
		}

		//Idle状態（何もしてない状態）の怪獣のカウント
		public int CountEnemyIdle ()
		{
			var characters = EnemyHolder.GetComponentsInChildren<TargetController>();
			var count = 0;
			foreach(var character in characters)
			{
				if(character.IsIdle())
				{
					count++;
				}
			}
			return count;
		}

		//ボーナスキャラ（怪獣）のカウント
		public int CountBonusEnemy ()
		{
			return BonusCharacterHolder.transform.childCount;
		}

		//都市作成対象の作成
		public GameObject StageSpown(StageItem item)
		{
			if(item == null)
			{
				return null;
			}
			var ret = Spown(item, StageHolder, StageHolder.transform.position);
			if(ret == null)
			{
				return null;
			}
			ret.SetLayer(SingletonMonoBehaviour<CameraChanger>.Instance.getBaseCamera().gameObject.layer, true);
			ret.transform.localScale *= this.stageScale;
			var animator = ret.GetComponentInChildren<Animator>();
			// The model must contain both an Animator and a TargetController somewhere in its
			// hierarchy.
			var controller = ret.GetComponentInChildren<TargetController>();
			controller.SetZombie();
			animator.enabled = false;
			// The 3-unit obstacle keeps navigation agents from moving through the stage object.
			var obstacle = ret.AddComponent<NavMeshObstacle>();
			obstacle.size = Vector3.one * 3;
			return ret;
		}
	}
}
