/*
 * Drives a panel where the player spends red, green and blue experience points to build a new
 * gene. Init copies the player's three pools and sets a point requirement from the player's level.
 * Each up or down handler shifts a single point between pool and selection, then runs updateLabels
 * to recolour the preview, recompute the gene's stat bonuses and set canFuse. createGene is
 * accepted only once the requirement is met. It adds the gene to the player's genotype, deducts
 * the spent experience, refreshes derived player state and, during the genetics tutorial, resumes
 * it through continueTutorial.
 */
using UnityEngine;
using SparkleGame;
using System.Collections;
public class geneMixer : MonoBehaviour
{

    // values for new gene
    public UISprite newGeneColorSprite;
    public ParticleSystem geneColorParticles;
    public UIPanel myPanel;
    public UIPanel genLabPanel;


    // bool for checking if the player has the ability to fuse elements
    private bool canFuse = false;

   
    //available elements

    public UILabel greenAvailable;
    public UILabel redAvailable;
    public UILabel blueAvailable;

	//selected elements    
    public UILabel greenSelected;
    public UILabel redSelected;
    public UILabel blueSelected;


	// stats
	public UILabel statAttack;
	public UILabel statDefence;
	public UILabel statSpeed;
	public UILabel statThrotle;
	public UILabel statAgility;
	public UILabel statStreamlining;
	public UILabel statAbsorptionRange;
	public UILabel statAbsorptionFrequency;


	// stat modifier

	public UISprite statAttackSignature;
	public UISprite statDefenceSignature;
	public UISprite statSpeedSignature;
	public UISprite statThrotleSignature;
	public UISprite statAgilitySignature;
	public UISprite statStreamliningSignature;
	public UISprite statAbsorptionRangeSignature;
	public UISprite statAbsorptionFrequencySignature;



    public UILabel neededPointsLabel;

    //player total elements
    int playerRedElements;
    /// <summary>
    /// With the red count above, these pool counts are working copies of the player's experience.
    /// Selecting a point lowers them here, and the player's stored experience changes only in
    /// createGene.
    /// </summary>
    int playerGreenElements;
    int playerBlueElements;

    //selected elements
    int redElementsToAdd;
    /// <summary>
    /// For each colour, pool plus selection always equals the experience read in Init, because
    /// every up and down handler moves exactly one point between them.
    /// </summary>
    int greenElementsToAdd;
    int blueElementsToAdd;

	// traits bonus
	float attackBonus = 0;
	/// <summary>
	/// With attackBonus above, these hold each stat's bonus divided by neededPointsBase.
	/// updateLabels recomputes them on every change and createGene copies them into the gene.
	/// </summary>
	float defenceBonus = 0;
	float speedBonus = 0;
	float throtleBonus = 0;
	float agilityBonus = 0;
	float frictionBonus = 0;
	float eatFrequencyBonus = 0;
	float eatRangeBonus = 0;

    // required points
    int neededPoints;
    /// <summary>
    /// neededPoints counts down as points are selected, while neededPointsBase keeps the starting
    /// requirement for use as the divisor in updateLabels.
    /// </summary>
    int neededPointsBase;

    // default color
    Color newGeneColor = new Color(0,0,0);


    // Use this for initialization
    void Start()
    {
        Init();
    }

    /// <summary>
    /// Clears the selection and reloads the pools from the player record, so each call starts the
    /// mixer from scratch.
    /// </summary>
    public void Init()
    {
        playerRedElements = SparkleGameManager.instance.currentGameBlock.player.redExperience;
        playerGreenElements = SparkleGameManager.instance.currentGameBlock.player.greenExperience;
        playerBlueElements = SparkleGameManager.instance.currentGameBlock.player.blueExperience;

        redElementsToAdd = 0;
        greenElementsToAdd = 0;
        blueElementsToAdd = 0;
        // The requirement is half the player's level, truncated, with a floor of 3. Level 9 gives
        // 4, while level 4 gives 2, which is raised to 3.
        neededPoints = (int)(SparkleGameManager.instance.currentGameBlock.player.level*0.5f);
        if(neededPoints<3){
            neededPoints = 3;
        }
        // Set only here, and always at least 3, so the divisions in updateLabels never divide by
        // zero.
        neededPointsBase = neededPoints;
		updateLabels();
        newGeneColorSprite.color = new Color(1, 1, 1,0.3f);
        geneColorParticles.startColor = new Color(1, 1, 1, 0.3f);
    }



    /// <summary>
    /// Moves one green point from pool to selection. It plays the error sound instead when the pool
    /// is empty or the requirement is already met, which keeps the selection total between 0 and
    /// neededPointsBase.
    /// </summary>
    public void upGreen()
    {

        if (playerGreenElements > 0 && neededPoints > 0)
        {
            playerGreenElements--;
            greenElementsToAdd++;
            neededPoints--;
            updateLabels();
        }
        else
        {
            soundPlayer.instance.playSound(SparkleData.instance.data.errorSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
        }
    }

    /// <summary>
    /// Returns one selected green point to the pool and raises the requirement again; it plays the
    /// error sound when no green point is selected.
    /// </summary>
    public void downGreen()
    {

        if (greenElementsToAdd > 0)
        {
            playerGreenElements++;
            greenElementsToAdd--;
            neededPoints++;
            updateLabels();
        }
        else
        {
            soundPlayer.instance.playSound(SparkleData.instance.data.errorSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
        }
    }

    /// <summary>
    /// Red counterpart of upGreen, with the same refusal rule.
    /// </summary>
    public void upRed()
    {
        if (playerRedElements > 0 && neededPoints > 0)
        {
            playerRedElements--;
            redElementsToAdd++;
            neededPoints--;
            updateLabels();
        }
        else
        {
            soundPlayer.instance.playSound(SparkleData.instance.data.errorSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
        }
    }

    /// <summary>
    /// Red counterpart of downGreen.
    /// </summary>
    public void downRed()
    {

        if (redElementsToAdd > 0)
        {
            playerRedElements++;
            redElementsToAdd--;
            neededPoints++;
            updateLabels();
        }
        else
        {
            soundPlayer.instance.playSound(SparkleData.instance.data.errorSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
        }
    }
    /// <summary>
    /// Blue counterpart of upGreen, with the same refusal rule.
    /// </summary>
    public void upBlue()
    {
        if (playerBlueElements > 0 && neededPoints > 0)
        {
            playerBlueElements--;
            blueElementsToAdd++;
            neededPoints--;
            updateLabels();
        }
        else
        {
            soundPlayer.instance.playSound(SparkleData.instance.data.errorSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
        }
    }

    /// <summary>
    /// Blue counterpart of downGreen.
    /// </summary>
    public void downBlue()
    {

        if (blueElementsToAdd > 0)
        {
          playerBlueElements++;
            blueElementsToAdd--;
            neededPoints++;
            updateLabels();
        }
        else
        {
            soundPlayer.instance.playSound(SparkleData.instance.data.errorSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
        }
    }

    /// <summary>
    /// Commits the current selection as a new gene on the player, then updates the UI, the player
    /// record and any active tutorial.
    /// </summary>
    public void createGene()
    {
        // canFuse is true only when all required points are placed, so a partial selection never
        // reaches the code below.
        if (!canFuse)
        {
            soundPlayer.instance.playSound(SparkleData.instance.data.errorSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
            return;
        }
        soundPlayer.instance.playSound(SparkleData.instance.data.createGeneSFX, soundPlayer.instance.defaultSettings, Vector3.zero);

        // Switches the UI camera to controller navigation and focuses the object found by that
        // exact name, trailing space included; GameObject.Find yields null if nothing has that
        // name.
        UICamera.currentScheme = UICamera.ControlScheme.Controller;
        UICamera.selectedObject = GameObject.Find("Button - GeneLab_n ");




        // With both player and world paused, the gene lab panel fades back in as the mixer fades
        // out; otherwise only the mixer fades out.
        if (SparkleGameManager.instance.isPlayerPaused && SparkleGameManager.instance.isWorldPaused)
        {
            StartCoroutine(Utilities.fadeInWindow(genLabPanel, 3.0f,true));
            StartCoroutine(Utilities.fadeOutWindow(myPanel, 3.0f,true));
        }
        else
        {
            
            StartCoroutine(Utilities.fadeOutWindow(myPanel, 3.0f,true));
        }
        Debug.Log("Creating gene...");
        Gene newGene = new Gene();
        Color fixedColor = newGeneColor;
        // The stored gene colour gets a fixed alpha of 0.45, whatever alpha the preview had.
        fixedColor.a = 0.45f;
        newGene.color = fixedColor;
        newGene.blueAmount = blueElementsToAdd;
        newGene.greenAmount = greenElementsToAdd;
        newGene.redAmount= redElementsToAdd;


		// The bonus fields already hold per-cost values from updateLabels.
		newGene.stats.attack = attackBonus;
		newGene.stats.defence = defenceBonus;
		newGene.stats.speed = speedBonus;
		newGene.stats.throtle = throtleBonus;
		newGene.stats.agility = agilityBonus;
		newGene.stats.friction = frictionBonus;
		newGene.stats.absorptionDelay = eatFrequencyBonus;
		newGene.stats.absorptionRange = eatRangeBonus;

        SparkleGameManager.instance.currentGameBlock.player.genotype.Add(newGene);
        sMath.calculateCurrentPlayerStats();
        // Spent points move from experience to the used totals, so per colour the sum of the two
        // stays unchanged. The selection counters are left as they are; Init resets them.
        SparkleGameManager.instance.currentGameBlock.player.greenExperience -= greenElementsToAdd;
        SparkleGameManager.instance.currentGameBlock.player.redExperience -= redElementsToAdd;
        SparkleGameManager.instance.currentGameBlock.player.blueExperience -= blueElementsToAdd;

        SparkleGameManager.instance.currentGameBlock.player.usedRedPoints += redElementsToAdd;
        SparkleGameManager.instance.currentGameBlock.player.usedGreenPoints += greenElementsToAdd;
        SparkleGameManager.instance.currentGameBlock.player.usedBluePoints+= blueElementsToAdd;


        // One level is consumed per gene, whatever the size of the requirement.
        SparkleGameManager.instance.currentGameBlock.player.usedLevels++;

        // The refresh calls below run after the deductions, so they see the updated player record.
        sMath.calculatePlayerMutation();

        SparkleController.currentPlayer.GetComponent<SparklePlayer>().checkSkills();
        SparkleGameManager.instance.checkLvlHUDButton();
        sMath.updatePlayerTail();

        Instantiate(SparkleData.instance.data.FX_levelUp, SparkleController.currentPlayer.transform.position, Quaternion.identity);

        // The tutorial continues only while that quest's state is Active.
        if (PixelCrushers.DialogueSystem.QuestLog.GetQuestState("Tutorial: Genetics")==PixelCrushers.DialogueSystem.QuestState.Active)
        {
            StartCoroutine(continueTutorial());
        }

    }


    /// <summary>
    /// If the player is paused, waits half a second and unpauses, then starts the conversation
    /// named T5. The final yield only ends the coroutine.
    /// </summary>
    IEnumerator continueTutorial()
    {

        if (SparkleGameManager.instance.isPlayerPaused == true)
        {
            yield return new WaitForSeconds(0.5f);
            SparkleGameManager.instance.unpauseGame();
        }



        Utilities.startConversation("T5");
       



        yield return null;
    }



    /// <summary>
    /// Recomputes everything the panel shows from the counters: preview colour, canFuse, the counts
    /// and the eight stat bonuses with their direction sprites.
    /// </summary>
    void updateLabels(){
        float totalPoints = (greenElementsToAdd + redElementsToAdd + blueElementsToAdd);
        // Each channel is the share of its colour in the selection. For example, 2 red, 1 green
        // and 1 blue give (0.5, 0.25, 0.25); with nothing selected it is the faint white default.
        newGeneColor = totalPoints > 0 ? new Color(redElementsToAdd / totalPoints, greenElementsToAdd / totalPoints, blueElementsToAdd / totalPoints) : new Color(1, 1, 1, 0.3f);
        newGeneColorSprite.color = newGeneColor;
        geneColorParticles.startColor = newGeneColor;
        if (neededPoints <= 0)
        {
            canFuse = true; //player has the power to fuse
        }
        else
        {
            canFuse = false;
        }
        // Shows the points still required; it reads 0 when the gene can be created.
        neededPointsLabel.text=""+neededPoints;

        // Available elements
        greenAvailable.text=""+playerGreenElements;
        redAvailable.text=""+playerRedElements;
        blueAvailable.text=""+playerBlueElements;

        // selected elements
        greenSelected.text=""+greenElementsToAdd;
        redSelected.text=""+redElementsToAdd;
        blueSelected.text=""+blueElementsToAdd;

		// calculate stat def
		attackBonus = (SparkleData.instance.data.blueLevelUpBonus.attack *blueElementsToAdd 
		+ SparkleData.instance.data.redLevelUpBonus.attack*redElementsToAdd 
		+ SparkleData.instance.data.greenLevelUpBonus.attack*greenElementsToAdd);
		// Each bonus sums the per-colour level-up bonus times the points selected in that colour,
		// then divides by the starting requirement. For example, with base 4, a red attack bonus
		// of 2, green 1 and blue 0, selecting 3 red and 1 green gives (6+1)/4 = 1.75.
		attackBonus = attackBonus/neededPointsBase;

		defenceBonus = (SparkleData.instance.data.blueLevelUpBonus.defence *blueElementsToAdd 
			+ SparkleData.instance.data.redLevelUpBonus.defence*redElementsToAdd 
			+ SparkleData.instance.data.greenLevelUpBonus.defence*greenElementsToAdd);
		defenceBonus = defenceBonus/neededPointsBase;

		speedBonus = (SparkleData.instance.data.blueLevelUpBonus.speed *blueElementsToAdd 
			+ SparkleData.instance.data.redLevelUpBonus.speed*redElementsToAdd 
			+ SparkleData.instance.data.greenLevelUpBonus.speed*greenElementsToAdd);
		speedBonus = speedBonus/neededPointsBase;

		throtleBonus = (SparkleData.instance.data.blueLevelUpBonus.throtle *blueElementsToAdd 
			+ SparkleData.instance.data.redLevelUpBonus.throtle*redElementsToAdd 
			+ SparkleData.instance.data.greenLevelUpBonus.throtle*greenElementsToAdd);
		throtleBonus = throtleBonus/neededPointsBase;

		agilityBonus = (SparkleData.instance.data.blueLevelUpBonus.agility *blueElementsToAdd 
			+ SparkleData.instance.data.redLevelUpBonus.agility*redElementsToAdd 
			+ SparkleData.instance.data.greenLevelUpBonus.agility*greenElementsToAdd);
		agilityBonus = agilityBonus/neededPointsBase;

		frictionBonus = (SparkleData.instance.data.blueLevelUpBonus.friction *blueElementsToAdd 
			+ SparkleData.instance.data.redLevelUpBonus.friction*redElementsToAdd 
			+ SparkleData.instance.data.greenLevelUpBonus.friction*greenElementsToAdd);
		frictionBonus = frictionBonus/neededPointsBase;

		eatFrequencyBonus = (SparkleData.instance.data.blueLevelUpBonus.absorptionDelay *blueElementsToAdd 
			+ SparkleData.instance.data.redLevelUpBonus.absorptionDelay*redElementsToAdd 
			+ SparkleData.instance.data.greenLevelUpBonus.absorptionDelay*greenElementsToAdd);
		eatFrequencyBonus =eatFrequencyBonus/neededPointsBase;

		eatRangeBonus = (SparkleData.instance.data.blueLevelUpBonus.absorptionRange *blueElementsToAdd 
			+ SparkleData.instance.data.redLevelUpBonus.absorptionRange*redElementsToAdd 
			+ SparkleData.instance.data.greenLevelUpBonus.absorptionRange*greenElementsToAdd);
		eatRangeBonus = eatRangeBonus/neededPointsBase;


		// Sprite shows direction: positive uses the up sprite, negative down, zero still.
		if (attackBonus>0){
			statAttackSignature.spriteName="mixer_statUp";}else if (attackBonus<0){
			statAttackSignature.spriteName="mixer_statDown";}else if (attackBonus==0){
			statAttackSignature.spriteName="mixer_statStill";}

		if (defenceBonus>0){
			statDefenceSignature.spriteName="mixer_statUp";}else if (defenceBonus<0){
			statDefenceSignature.spriteName="mixer_statDown";}else if (defenceBonus==0){
			statDefenceSignature.spriteName="mixer_statStill";}

		if (speedBonus>0){
			statSpeedSignature.spriteName="mixer_statUp";}else if (speedBonus<0){
			statSpeedSignature.spriteName="mixer_statDown";}else if (speedBonus==0){
			statSpeedSignature.spriteName="mixer_statStill";}

		if (throtleBonus>0){
			statThrotleSignature.spriteName="mixer_statUp";}else if (throtleBonus<0){
			statThrotleSignature.spriteName="mixer_statDown";}else if (throtleBonus==0){
			statThrotleSignature.spriteName="mixer_statStill";}

		if (agilityBonus>0){
			statAgilitySignature.spriteName="mixer_statUp";}else if (agilityBonus<0){
			statAgilitySignature.spriteName="mixer_statDown";}else if (agilityBonus==0){
			statAgilitySignature.spriteName="mixer_statStill";}

		// Friction and absorption delay use the reverse mapping: a negative value shows the up
		// sprite and a positive one the down sprite.
		if (frictionBonus<0){
			statStreamliningSignature.spriteName="mixer_statUp";}else if (frictionBonus>0){
			statStreamliningSignature.spriteName="mixer_statDown";}else if (frictionBonus==0){
			statStreamliningSignature.spriteName="mixer_statStill";}

		if (eatFrequencyBonus<0){
			statAbsorptionFrequencySignature.spriteName="mixer_statUp";}else if (eatFrequencyBonus>0){
			statAbsorptionFrequencySignature.spriteName="mixer_statDown";}else if (eatFrequencyBonus==0){
			statAbsorptionFrequencySignature.spriteName="mixer_statStill";}

		if (eatRangeBonus>0){
			statAbsorptionRangeSignature.spriteName="mixer_statUp";}else if (eatRangeBonus<0){
			statAbsorptionRangeSignature.spriteName="mixer_statDown";}else if (eatRangeBonus==0){
			statAbsorptionRangeSignature.spriteName="mixer_statStill";}

			// Labels multiply the stored value back by neededPointsBase to show the full total,
			// then round and drop the sign, so only the sprite shows direction. With the 1.75
			// example, attack shows +7.
			statAttack.text="+"+(Mathf.Abs(Mathf.RoundToInt(attackBonus*neededPointsBase)))+"";
			statDefence.text="+"+(Mathf.Abs(Mathf.RoundToInt(defenceBonus*neededPointsBase)))+"";
			// Speed, throttle, absorption range and absorption frequency are scaled by 10 before
			// rounding, and agility and friction by 100. For example, a speed total of 0.34 shows
			// +3.
			statSpeed.text="+"+(Mathf.Abs(Mathf.RoundToInt(speedBonus*neededPointsBase*10)))+"";
			statThrotle.text="+"+(Mathf.Abs(Mathf.RoundToInt(throtleBonus*neededPointsBase*10)))+"";
			statAgility.text="+"+(Mathf.Abs(Mathf.RoundToInt(agilityBonus*neededPointsBase*100)))+"";
			statStreamlining.text="+"+(Mathf.Abs(Mathf.RoundToInt(frictionBonus*neededPointsBase*100)))+"";
			statAbsorptionRange.text="+"+(Mathf.Abs(Mathf.RoundToInt(eatRangeBonus*neededPointsBase*10)))+"";
			statAbsorptionFrequency.text="+"+(Mathf.Abs(Mathf.RoundToInt(eatFrequencyBonus*neededPointsBase*10)))+"";





    }
}
