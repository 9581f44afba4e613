/*
 * Builds the player's planned move as a list of grid cells and keeps the scene's feedback in step
 * with it. Check handles each tapped cell: it either appends the cell under the rules in Add or
 * cuts the path back at an existing cell. It then redraws block highlights, rebuilds particle
 * emitter points, refreshes fear and idle animations and updates the start button and tutorial
 * hint. Update emits particles at random points along the path. Clear resets the path and its
 * visuals.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

public class s_movePath : MonoBehaviour {

	public SortingGroup sortGroup;
	public s_Trajectory sTrajectory;

	/// <summary>
	/// fxSteps emitter points are placed on each path segment. Every fxInterval seconds,
	/// fxMultiplier particles per path cell are emitted.
	/// </summary>
	public int fxSteps = 10;
	public int fxMultiplier = 5;
	public float fxInterval = 0.1f;

	public ParticleSystem fx;
	public Transform fxTr;

	/// <summary>
	/// Once a path is started, Path[0] is the player's cell. Each later cell differs from the
	/// previous one by one of the first four F.dir offsets.
	/// </summary>
	public List<TPoint> Path = new List<TPoint>();
	Vector2[] emitters;

	int fxCount;

	float fxTimeCounter;

	bool initialized;

	void Update () {
		UpdateFx();
	}

	void UpdateFx(){
		// fxCount is 0 after ClearFx or for a one-cell path, and then nothing is emitted.
		if(Path.Count > 0 && fxCount > 0){
			fxTimeCounter += Time.deltaTime;
			if(fxTimeCounter >= fxInterval){
				fxTimeCounter = 0f;
				// For example, a 3-cell path with fxMultiplier 5 emits 15 particles per interval.
				int i = Path.Count * fxMultiplier;
				for(int k = 0; k < i; k++){
					// The int Random.Range excludes its max, so fxCount lets it choose every emitter.
					fxTr.position = emitters[Random.Range(0,fxCount)];
					fx.Emit(1);
				}
			}
		}
	}

	void Start () {
		Initialize();
	}

	void Initialize(){
		if(!initialized){
			initialized = true;
		}
	}

	/// <summary>
	/// Returns true when the cell was already on the path and the path was cut back. For a path
	/// [P,a,b,c], tapping b leaves [P,a,b], and with altControl it leaves [P,a]. With altControl,
	/// tapping P empties the path.
	/// </summary>
	public bool Check (TPoint iPoint, bool altControl) {
		bool moveRemoved = false;

		int sameBlockIndex = F.GetIndex(Path, iPoint);
		if(sameBlockIndex == -1){
			Add(iPoint);
		}else{
			if(altControl){
				RemoveFrom(sameBlockIndex-1);
			}else{
				RemoveFrom(sameBlockIndex);
			}
			moveRemoved = true;
		}
		// The refreshes run even when Add rejected the cell. Hide must come before Show so that
		// cells cut from the path lose their highlight. ClearFx must come before GenerateEmitters
		// because GenerateEmitters does nothing on an empty path.
		UpdateTrajectory();
		HidePathOnBlocks();
		ShowPathOnBlocks();
		ClearFx();
		GenerateEmitters ();
		UpdateFearAnimForAllEnemies ();
		UpdateFearAnimForAllObjects ();
		UpdateFearAnimForBoss ();
		UpdateStartButton ();
		CheckTutorialStartHint();
		return moveRemoved;
	}

	/// <summary>
	/// The last cell and its index go to s_Dialog.CheckTutorialMove, and the resulting flag decides
	/// whether the start-button hint is shown. An empty path leaves the hint unchanged.
	/// </summary>
	void CheckTutorialStartHint(){
		int count = Path.Count;
		if(count > 0){
			bool show = false;
			TPoint lastPos = Path[count-1];
			s_Dialog.CheckTutorialMove(ref show, lastPos, count-1);
			if(s_GUI_game.GetInstance().startBtnHintObj.activeSelf != show)
				s_GUI_game.GetInstance().startBtnHintObj.SetActive(show);
		}
	}

	/// <summary>
	/// Angry enemies and objects keep their animation. The boss animation and the start button are
	/// not touched here.
	/// </summary>
	public void Clear () {
		HidePathOnBlocks();
		Path.Clear();
		ClearFx();
		if(sTrajectory != null)
			sTrajectory.gameObject.SetActive(false);
		DoIdleAnimForAllEnemies();
		DoIdleAnimForAllObjects();
	}

	/// <summary>
	/// A cell is accepted only when every nested check passes, and a rejected tap changes nothing.
	/// The size check allows at most s_Const.movesCount + 1 cells, so with movesCount 10 a path of
	/// 11 cells takes no more. The first accepted cell must border the player, and the player's
	/// cell is inserted before it.
	/// </summary>
	void Add (TPoint point){
		s_Level lev = s_Level.GetInstance();
		bool pathCompleted = false;
		int count = Path.Count;
		if(count < s_Const.movesCount + 1 && CompareWithPreviousBlock(point)){
			if((lev.BlockIsEmpty(point) || lev.sPlayer.Berserk)){//костыль много кода (а также дубл и в проверке ниже)
				// Once a picked object is on the path, no second pickable cell is accepted.
				if(!IsPickingObject(point) || PickedObjectsCountOnPath() <= 0){
					// Nothing can be appended after the path contains a final target, that is, a
					// box, boiler, magnet, teleport or passable boss cell. The tutorial check
					// receives the count from before the add as the step index.
					if(lev.CanMoveAt(point) && FinalTargetObjectsCount() <= 0 && lev.CanMoveAtBoss(point.X,point.Y) && s_Dialog.CheckTutorialMove(ref pathCompleted, point, count)){
						if(Path.Count == 0){
							if(BesidePlayerCoords(point)){
								TPoint playerPoint = lev.sPlayer.GetCoords();
								Path.Add(playerPoint);
								Path.Add(point);
								lev.Map[point.X, point.Y].DoBump();
							}
						}else{
							Path.Add(point);
							lev.Map[point.X, point.Y].DoBump();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The trajectory is visible only while a picked object is on the path. It is re-aimed only for
	/// dynamite, from the last cell to the player's target; for other kinds it keeps its previous
	/// path.
	/// </summary>
	void UpdateTrajectory(){
		if(sTrajectory != null){
			s_Level lev = s_Level.GetInstance();
			if(PickedObjectsCountOnPath() <= 0){
				sTrajectory.gameObject.SetActive(false);
			}else{
				int count = Path.Count;
				TObjectKind kind = GetLastPickedObjectKind();
				if(kind == TObjectKind.Dynamite && count > 0){
					TPoint target = lev.sPlayer.GetTargetForPickedObject(kind, Path[count-1].X, Path[count-1].Y);
					if(target != null){
						sTrajectory.SetPath(target, Path[count-1]);
					}
				}
				sTrajectory.gameObject.SetActive(true);
			}
		}
	}

	bool IsPickingObject(TPoint point){
		s_Level lev = s_Level.instance;
		if(lev.ObjectCreatedAndVisible(point.X, point.Y) && lev.sPlayer.PickThisObjectByPlayer(lev.Objects[point.X, point.Y].objectKind, lev.Objects[point.X, point.Y].sizeStatus)){
			return true;
		}
		return false;
	}

	//считаем сумму собранных снарядов, не учитывая новую, то есть фактическую однозначно (проверяем по активному спрайту плеера)
	int PickedObjectsCountOnPath(){
		s_Level lev = s_Level.instance;
		int n = Path.Count;
		int res = 0;
		for(int i = 0; i < n; i++){
			if(lev.ObjectCreatedAndVisible(Path[i].X, Path[i].Y) && lev.sPlayer.PickThisObjectByPlayer(lev.Objects[Path[i].X, Path[i].Y].objectKind, lev.Objects[Path[i].X, Path[i].Y].sizeStatus)){
				res++;
			}
		}
		return res;
	}

	/// <summary>
	/// The scan keeps the last match, so the picked object latest on the path wins. The result is
	/// None when the path holds no picked object.
	/// </summary>
	TObjectKind GetLastPickedObjectKind(){
		s_Level lev = s_Level.instance;
		int n = Path.Count;
		TObjectKind kind = TObjectKind.None;
		for(int i = 0; i < n; i++){
			if(lev.ObjectCreatedAndVisible(Path[i].X, Path[i].Y) && lev.sPlayer.PickThisObjectByPlayer(lev.Objects[Path[i].X, Path[i].Y].objectKind, lev.Objects[Path[i].X, Path[i].Y].sizeStatus)){
				kind = lev.Objects[Path[i].X, Path[i].Y].objectKind;
			}
		}
		return kind;
	}

	/// <summary>
	/// Entries 0 to iIndex are kept. An index at or past the end changes nothing, and -1 empties
	/// the list.
	/// </summary>
	void RemoveFrom (int iIndex) {
		int count = Path.Count;
		int fromIndex = iIndex+1;
		if(fromIndex < count){
			Path.RemoveRange(fromIndex, count-fromIndex);
		}
	}
	
	//this funcs won't be called: because enemies translation
	void UpdateParticlesEmittors(){
	}

	void ShowPathOnBlocks (){
		s_Level lev = s_Level.instance;
		int count = Path.Count;
		for(int i = 0; i < count; i++) {
			s_Block b = lev.Map[Path[i].X, Path[i].Y];
			if(b != null){
				// With movesCount 10, cell 0 gets 0, cell 5 gets 0.5 and cell 10 gets 1. The float
				// cast prevents integer division.
				float koef = ((float)i) / s_Const.movesCount;
				b.MarkColor(koef);
				b.Highlight(true);
			}
		}
	}

	/// <summary>
	/// The whole map is swept, so cells dropped by a cut are cleared too.
	/// </summary>
	void HidePathOnBlocks(){
		s_Level lev = s_Level.instance;
		int L = lev.Map.GetLength(0);
		int K = lev.Map.GetLength(1);
		for(int L1 = 0; L1 < L; L1++) {
			for(int K1 = 0; K1 < K; K1++) {
				s_Block b = lev.Map[L1, K1];
				if(b != null){
					b.Highlight(false);
				}
			}
		}
	}

	public void HideTutorialPathOnBlocks(){
		s_Level lev = s_Level.instance;
		int L = lev.Map.GetLength(0);
		int K = lev.Map.GetLength(1);
		for(int L1 = 0; L1 < L; L1++) {
			for(int K1 = 0; K1 < K; K1++) {
				s_Block b = lev.Map[L1, K1];
				if(b != null){
					b.TutorialHighlight(false);
				}
			}
		}
	}
	
	/// <summary>
	/// An empty path accepts any cell here; Add checks adjacency to the player separately.
	/// </summary>
	bool CompareWithPreviousBlock(TPoint iPoint){
		int count = Path.Count;
		if(count == 0)
			return true;
		for(int i = 0; i < 4; i++){
			if(iPoint.X == Path[count-1].X + F.dir[i].X && iPoint.Y == Path[count-1].Y + F.dir[i].Y){
				return true;
			}
		}
		return false;
	}

	bool BesidePlayerCoords(TPoint iPoint){
		s_Player p = s_Level.instance.sPlayer;
		for(int i = 0; i < 4; i++){
			if(iPoint.X == p.pX + F.dir[i].X && iPoint.Y == p.pY + F.dir[i].Y){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The loop starts at 1, which skips the player's cell. Duplicate points are harmless because
	/// the list is only searched with F.GetIndex.
	/// </summary>
	List<TPoint> GetFearEnemies(){
		s_Level lev = s_Level.GetInstance();
		List<TPoint> res = new List<TPoint>();
		for(int i = 1; i < Path.Count; i++){
			if(lev.EnemyCreatedAndVisible(Path[i].X,Path[i].Y) && lev.Enemies[Path[i].X, Path[i].Y].sizeStatus == TSizeStatus.Small){//invulnerable small enemy
				res.Add(Path[i]);
			}
			TMatchResult r = new TMatchResult();
			r = s_Algorithms.Match(new TPoint(Path[i].X, Path[i].Y), lev.Map, lev.Enemies);
			if(r.matchWasDone){
				List<TPoint> _n = s_Algorithms.GetPointsListFrom(r.enemiesGroups);
				for(int j = 0; j < _n.Count; j++){
					res.Add(_n[j]);
				}
			}
		}
		return res;
	}

	/// <summary>
	/// Fear comes from three places: a non-small box, boiler, magnet or teleport at the last cell;
	/// a small object, or a big candle or dynamite, on a path cell; and a non-small dish, actinia,
	/// firecrab or robot beside a path cell.
	/// </summary>
	List<TPoint> GetFearObjects(){
		s_Level lev = s_Level.GetInstance();
		List<TPoint> res = new List<TPoint>();
		int count = Path.Count;
		if(count > 0 && lev.ObjectCreatedAndVisible(Path[count-1].X,Path[count-1].Y) && lev.Objects[Path[count-1].X,Path[count-1].Y].sizeStatus != TSizeStatus.Small){
			if(lev.Objects[Path[count-1].X,Path[count-1].Y].objectKind == TObjectKind.Box || lev.Objects[Path[count-1].X,Path[count-1].Y].objectKind == TObjectKind.Boiler || lev.Objects[Path[count-1].X,Path[count-1].Y].objectKind == TObjectKind.Magnet || lev.Objects[Path[count-1].X,Path[count-1].Y].objectKind == TObjectKind.Teleport){
				res.Add(new TPoint(Path[count-1].X,Path[count-1].Y));
			}
		}
		for(int i = 1; i < count; i++){
			if(lev.ObjectCreatedAndVisible(Path[i].X,Path[i].Y)){
				if(lev.Objects[Path[i].X,Path[i].Y].sizeStatus == TSizeStatus.Small){//invulnerable small enemy
					res.Add(Path[i]);
				}else{//vulnerable enemy
					if(lev.Objects[Path[i].X,Path[i].Y].sizeStatus == TSizeStatus.Big){
						if(lev.Objects[Path[i].X,Path[i].Y].objectKind == TObjectKind.Candle || lev.Objects[Path[i].X,Path[i].Y].objectKind == TObjectKind.Dynamite)
							res.Add(Path[i]);
					}
				}
			}
			for(int j = 0; j < 4; j++){
				int L = Path[i].X + F.dir[j].X;
				int K = Path[i].Y + F.dir[j].Y;
				if(lev.ObjectCreatedAndVisible(L,K) && lev.Objects[L,K].sizeStatus != TSizeStatus.Small){
					if(lev.Objects[L,K].objectKind == TObjectKind.Dish || lev.Objects[L,K].objectKind == TObjectKind.Actinia || lev.Objects[L,K].objectKind == TObjectKind.Firecrab || lev.Objects[L,K].objectKind == TObjectKind.Robot){
						res.Add(new TPoint(L,K));
					}
				}

			}
		}
		return res;
	}

	void DoIdleAnimForAllEnemies(){
		s_Level lev = s_Level.GetInstance();
		int l = lev.Enemies.GetLength(0);
		int k = lev.Enemies.GetLength(1);
		for(int i = 0; i < l; i++){
			for(int j = 0; j < k; j++){
				if(lev.Enemies[i,j] != null && !lev.Enemies[i,j].Angry){
					lev.Enemies[i,j].AnimStatus = TAnimStatus.Idle;
				}
			}
		}
	}

	void DoIdleAnimForAllObjects(){
		s_Level lev = s_Level.GetInstance();
		int l = lev.Objects.GetLength(0);
		int k = lev.Objects.GetLength(1);
		for(int i = 0; i < l; i++){
			for(int j = 0; j < k; j++){
				if(lev.Objects[i,j] != null && !lev.Objects[i,j].Angry){
					lev.Objects[i,j].AnimStatus = TAnimStatus.Idle;
				}
			}
		}
	}

	/// <summary>
	/// Every non-angry enemy is set explicitly, so fear left over from an earlier, longer path
	/// returns to Idle.
	/// </summary>
	void UpdateFearAnimForAllEnemies(){
		List<TPoint> l = GetFearEnemies();
		
		s_Level lev = s_Level.GetInstance();
		int ln = lev.Enemies.GetLength(0);
		int kn = lev.Enemies.GetLength(1);
		for(int i = 0; i < ln; i++){
			for(int j = 0; j < kn; j++){
				if(lev.Enemies[i,j] != null && !lev.Enemies[i,j].Angry){
					if(F.GetIndex(l, new TPoint(i,j)) != -1){
						lev.Enemies[i,j].AnimStatus = TAnimStatus.Fear;
					}else{
						lev.Enemies[i,j].AnimStatus = TAnimStatus.Idle;
					}
				}
			}
		}
	}

	void UpdateFearAnimForAllObjects(){
		List<TPoint> l = GetFearObjects();
		
		s_Level lev = s_Level.GetInstance();
		int ln = lev.Objects.GetLength(0);
		int kn = lev.Objects.GetLength(1);
		for(int i = 0; i < ln; i++){
			for(int j = 0; j < kn; j++){
				if(lev.Objects[i,j] != null && !lev.Objects[i,j].Angry){
					if(F.GetIndex(l, new TPoint(i,j)) != -1){
						lev.Objects[i,j].AnimStatus = TAnimStatus.Fear;
					}else{
						lev.Objects[i,j].AnimStatus = TAnimStatus.Idle;
					}
				}
			}
		}
	}

	void UpdateFearAnimForBoss(){
		s_Level lev = s_Level.GetInstance();
		int count = Path.Count;
		// Only boss kinds 0, 1 and the cloud react to the path.
		if(lev.sBoss != null && count > 0 && (lev.sBoss.kind == 0 || lev.sBoss.kind == 1 || lev.sBoss.kind == BossKind.Cloud)){
			int x = Path [count - 1].X;
			int y = Path [count - 1].Y;
			// An empty path leaves the boss unchanged.
			if (lev.BossIsOnThisBlock (x, y, true)) {
				lev.sBoss.AnimStatus = TAnimStatus.Fear;
			} else {
				lev.sBoss.AnimStatus = TAnimStatus.Idle;
				if(lev.sBoss.kind == BossKind.Cloud && !lev.sBoss.inAir){//пиратId
					lev.sBoss.anim.Play("onGround_0");
				}
			}
		}
	}

	/// <summary>
	/// Counts cells from index 1 only. A boss cell counts only when CanMoveAfterBoss allows moving
	/// past it.
	/// </summary>
	int FinalTargetObjectsCount(){
		int res = 0;
		int count = Path.Count;
		s_Level lev = s_Level.GetInstance();
		for(int i = 1; i < count; i++){
			if(lev.ObjectCreatedAndVisible(Path[i].X,Path[i].Y)){
				s_Object obj = lev.Objects[Path[i].X,Path[i].Y];
				if(obj.sizeStatus != TSizeStatus.Small){
					if(obj.objectKind == TObjectKind.Box || obj.objectKind == TObjectKind.Boiler || obj.objectKind == TObjectKind.Magnet || obj.objectKind == TObjectKind.Teleport){
						res++;
					}
				}
			}
			if(lev.BossIsOnThisBlock(Path[i].X, Path[i].Y, true) && lev.CanMoveAfterBoss(Path[i].X, Path[i].Y))
				res++;
		}
		return res;
	}


	/// <summary>
	/// Each segment gets points at t = 0, 1/fxSteps and so on, never its end point, which is the
	/// next segment's start. For example, 3 cells with fxSteps 10 give 20 points.
	/// </summary>
	public void GenerateEmitters(){
		if(Path.Count > 0){
			s_Level lev = s_Level.GetInstance();
			fxCount = 0;
			emitters = new Vector2[0];
			int steps = fxSteps;
			float stepValue = 1f / steps;
			fxCount = steps*(Path.Count-1);
			emitters = new Vector2[fxCount];
			for(int i = 0; i < Path.Count-1; i++){
				float t = 0f;
				for(int j = 0; j < steps; j++){
					Vector2 fromPos = lev.Map[Path[i].X,Path[i].Y].tr.position;
					Vector2 toPos = lev.Map[Path[i+1].X,Path[i+1].Y].tr.position;
					emitters[j+i*steps] = Vector2.Lerp(fromPos, toPos, t);
					t += stepValue;
				}
			}
		}
	}

	public void ClearFx(){
		fxCount = 0;
		emitters = new Vector2[0];
	}

	void UpdateStartButton(){
		s_GUI_game GUI = s_GUI_game.GetInstance();
		if(GUI != null){
			// The button stays disabled until the path holds the player's cell and at least one
			// step.
			GUI.buttonStart.Disabled = Path.Count <= 1;
		}
	}
}
