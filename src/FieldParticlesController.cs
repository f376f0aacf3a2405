/*
 * Turns grid cell coordinates into positions and emits hand-built particles into
 * inspector-assigned ParticleSystems for field effects: bubbles, explosions, breaking pieces, line
 * blasts and stones. Each Emmit method builds ParticleSystem.Particle values that copy start size,
 * colour and lifetime from the target system. It sets each position at the cell, gives each piece
 * its own velocity, and emits them one at a time. Update adds keyboard shortcuts that trigger the
 * stone effect. Only the particle systems are touched, and no game state is kept.
 */
using UnityEngine;

public class FieldParticlesController : MonoBehaviour
{
    public ParticleSystem Bubbles;
	public ParticleSystem Explode;
    public Transform MainFieldParent;

    /// <summary>
    /// Jar1 needs at least five systems, Aquarium1 three and Conch four, one per emitted piece.
    /// Each piece uses its own system's start settings.
    /// </summary>
    public ParticleSystem[] Jar1;

    public ParticleSystem[] Aquarium1;
    public ParticleSystem[] Aquarium2;

    public ParticleSystem[] Conch;
    public ParticleSystem LineParticle;

    public ParticleSystem BombExplode;
    public ParticleSystem AmuletExplode;

    public ParticleSystem DamageEffect;

    /// <summary>
    /// Colours for coloured stones, indexed in EmmitStone as blue, green, purple, red, white and
    /// yellow, so at least six entries are needed.
    /// </summary>
    [SerializeField]
    private Color[] stoneColors;

    void Start()
    {
    }

	void Update()
	{
		// Keys Q to U emit the stone effect along row 3, columns 0 to 6, with one stone type per
		// key.
		if (Input.GetKeyDown(KeyCode.Q))
		{
            // Plain Stone has no case in EmmitStone, so it emits in white.
            EmmitStone(new ItemCoords(0, 3),ItemType.Stone);
		}
        if (Input.GetKeyDown(KeyCode.W))
        {
            EmmitStone(new ItemCoords(1, 3), ItemType.StoneBlue);//Blue
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            EmmitStone(new ItemCoords(2, 3), ItemType.StoneGreen); //Green
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            EmmitStone(new ItemCoords(3, 3), ItemType.StonePurple);// Purple
        }
        if (Input.GetKeyDown(KeyCode.T))
        {
            EmmitStone(new ItemCoords(4, 3), ItemType.StoneRed);//Red
        }
        if (Input.GetKeyDown(KeyCode.Y))
        {
            EmmitStone(new ItemCoords(5, 3), ItemType.StoneWhite);//White
        }
        if (Input.GetKeyDown(KeyCode.U))
        {
            EmmitStone(new ItemCoords(6, 3), ItemType.StoneYellow);//Yellow
        }
	}
		
	/// <summary>
	/// Emits one Explode particle at the cell centre, then ten bubbles scattered around it with
	/// growing sizes and random drift.
	/// </summary>
	public void EmmitBuubles(ItemCoords coords)
	{
		Vector3 itemCoords = GetPostitionByItemCoords(coords);

		ParticleSystem.Particle particle = new ParticleSystem.Particle();

		particle.position= itemCoords;
		particle.size = Explode.startSize;
		particle.color = Explode.startColor;
		particle.rotation = UnityEngine.Random.Range(0f,369f);
		// Setting lifetime equal to startLifetime starts each particle at the beginning of its
		// life instead of partway through it.
		particle.startLifetime = Explode.startLifetime;
		particle.lifetime = Explode.startLifetime;
		Explode.Emit(particle);
	
		for (int i = 0; i <10 ; i++)
		{
			// This is the integer Range overload, whose maximum is exclusive, so offsets are whole
			// numbers from -20 to 19.
			float x = UnityEngine.Random.Range(-20,20);
			float y = UnityEngine.Random.Range(-20,20);

			Vector3 offset = new Vector3(x,y,0);

			ParticleSystem.Particle particleB = new ParticleSystem.Particle();
			particleB.position = itemCoords+offset;
			// Sizes run from 5 to 14, one step per bubble.
			particleB.size = 5 + i;
			particleB.startLifetime = Bubbles.startLifetime;
			particleB.color = Bubbles.startColor;
			particleB.rotation = Bubbles.startRotation;
			particleB.lifetime = Bubbles.startLifetime;
			// Each component is in [-1, 1], so the direction is random and the speed ranges from 0
			// up to about 1.41 times Bubbles.startSpeed at the corners.
			particleB.velocity = new Vector3(UnityEngine.Random.Range(-1f,1f),UnityEngine.Random.Range(-1f,1f),0f)*Bubbles.startSpeed;
			Bubbles.Emit(particleB);
		}
	}

    /// <summary>
    /// Emits a single explosion particle at the cell. big doubles its size, so a start size of 100
    /// becomes 200.
    /// </summary>
    public void EmmitBombExplode(ItemCoords coords, bool big = false)
    {
        Vector3 itemCoords = GetPostitionByItemCoords(coords);

        ParticleSystem.Particle particle = new ParticleSystem.Particle();

        particle.position = itemCoords;
        particle.size = BombExplode.startSize;
        particle.color = BombExplode.startColor;
        particle.rotation = UnityEngine.Random.Range(0f, 359f);
        particle.startLifetime = BombExplode.startLifetime;
        particle.lifetime = BombExplode.startLifetime;

        if (big)
        {
            particle.size*=2f;
        }

        BombExplode.Emit(particle);
    }

    /// <summary>
    /// Works like the bomb effect, but sets no rotation and has no size option.
    /// </summary>
    public void EmmitAmuletExplode(ItemCoords coords)
    {
        Vector3 itemCoords = GetPostitionByItemCoords(coords);

        ParticleSystem.Particle particle = new ParticleSystem.Particle();

        particle.position = itemCoords;
        particle.size = AmuletExplode.startSize;
        particle.color = AmuletExplode.startColor;
        particle.startLifetime = AmuletExplode.startLifetime;
        particle.lifetime = AmuletExplode.startLifetime;
        AmuletExplode.Emit(particle);
    }

    /// <summary>
    /// Uses the same single-particle pattern on the DamageEffect system.
    /// </summary>
    public void PlayDamageEffect(ItemCoords coords)
    {
        Vector3 itemCoords = GetPostitionByItemCoords(coords);

        ParticleSystem.Particle particle = new ParticleSystem.Particle();

        particle.position = itemCoords;
        particle.size = DamageEffect.startSize;
        particle.color = DamageEffect.startColor;
        particle.startLifetime = DamageEffect.startLifetime;
        particle.lifetime = DamageEffect.startLifetime;
        DamageEffect.Emit(particle);
    }
	

	/// <summary>
	/// Cell (I, J) maps to (I*CELL_SIZE, -J*CELL_SIZE), so J grows downward: cell (2,3) sits two
	/// cells right of and three cells below cell (0,0).
	/// </summary>
	private Vector3 GetPostitionByItemCoords(ItemCoords coords)
	{
		float x = coords.I * Constants.CELL_SIZE;
		float y = -coords.J * Constants.CELL_SIZE;

        return new Vector3(x,y,0);
	}


	/// <summary>
	/// Five pieces fly out from the cell, one per Jar1 system: right, down-right, up-left,
	/// down-left and up-right. Each draws its own speed factor in 120–200. The diagonals use
	/// components of 0.5, a length of about 0.71, so their speeds are about 85–141 against 120–200
	/// for the rightward piece.
	/// </summary>
	public void EmmitJar1(ItemCoords coords)
	{
		Vector3 itemCoords = GetPostitionByItemCoords(coords);

		ParticleSystem.Particle particle0 = new ParticleSystem.Particle();
		particle0.position = itemCoords;
		particle0.size = Jar1[0].startSize;
		particle0.color = Jar1[0].startColor;
		particle0.startLifetime = Jar1[0].startLifetime;
		particle0.lifetime = Jar1[0].startLifetime;
		particle0.velocity = new Vector3(1,0,0)*UnityEngine.Random.Range(120f,200f);

		ParticleSystem.Particle particle1 = new ParticleSystem.Particle();
		particle1.position = itemCoords;
		particle1.size = Jar1[1].startSize;
		particle1.color = Jar1[1].startColor;
		particle1.startLifetime = Jar1[1].startLifetime;
		particle1.lifetime = Jar1[1].startLifetime;
		particle1.velocity = new Vector3(0.5f,-0.5f,0)* UnityEngine.Random.Range(120f,200f);

		ParticleSystem.Particle particle2 = new ParticleSystem.Particle();
		particle2.position = itemCoords;
		particle2.size = Jar1[2].startSize;
		particle2.color = Jar1[2].startColor;
		particle2.startLifetime=Jar1[2].startLifetime;
		particle2.lifetime = Jar1[2].startLifetime;
		particle2.velocity = new Vector3(-0.5f,0.5f,0)* UnityEngine.Random.Range(120f,200f);

		ParticleSystem.Particle particle3 = new ParticleSystem.Particle();
		particle3.position = itemCoords;
		particle3.size = Jar1[3].startSize;
		particle3.color = Jar1[3].startColor;
		particle3.startLifetime=Jar1[3].startLifetime;
		particle3.lifetime = Jar1[3].startLifetime;
		particle3.velocity = new Vector3(-0.5f,-0.5f,0)* UnityEngine.Random.Range(120f,200f);

		ParticleSystem.Particle particle4 = new ParticleSystem.Particle();
		particle4.position = itemCoords;
		particle4.size = Jar1[4].startSize;
		particle4.color = Jar1[4].startColor;
		particle4.startLifetime=Jar1[4].startLifetime;
		particle4.lifetime = Jar1[4].startLifetime;
		particle4.velocity = new Vector3(0.5f,0.5f,0)* UnityEngine.Random.Range(120f,200f);

		// All five particles are built before any is emitted, and each goes to the system whose
		// settings it copied.
		Jar1[0].Emit(particle0);
		Jar1[1].Emit(particle1);
		Jar1[2].Emit(particle2);
		Jar1[3].Emit(particle3);
		Jar1[4].Emit(particle4);
	}

	/// <summary>
	/// Emits three pieces: up-left with a random factor of 90–120, up-right at a fixed 70 and
	/// down-right at a fixed 60. Halving a sum of two unit axes gives a length of about 0.71, so
	/// the actual speeds are about 64–85, 49.5 and 42.4.
	/// </summary>
	public void EmmitAquarium1(ItemCoords coords)
	{
		Vector3 itemCoords = GetPostitionByItemCoords(coords);

		ParticleSystem.Particle particle0 = new ParticleSystem.Particle();
		particle0.position = itemCoords;
		particle0.size = Aquarium1[0].startSize;
		particle0.color = Aquarium1[0].startColor;
		particle0.startLifetime = Aquarium1[0].startLifetime;
		particle0.lifetime = Aquarium1[0].startLifetime;			
		particle0.velocity = (Vector3.up + Vector3.left)/2*UnityEngine.Random.Range(90f,120f);

		ParticleSystem.Particle particle1 = new ParticleSystem.Particle();
		particle1.position = itemCoords;
		particle1.size = Aquarium1[1].startSize;
		particle1.color = Aquarium1[1].startColor;
		particle1.startLifetime = Aquarium1[1].startLifetime;
		particle1.lifetime = Aquarium1[1].startLifetime;
		particle1.velocity = (Vector3.up + Vector3.right)/2*70;

		ParticleSystem.Particle particle2 = new ParticleSystem.Particle();
		particle2.position = itemCoords;
		particle2.size = Aquarium1[2].startSize;
		particle2.color = Aquarium1[2].startColor;
		particle2.startLifetime=Aquarium1[2].startLifetime;
		particle2.lifetime = Aquarium1[2].startLifetime;
		particle2.velocity = (Vector3.down + Vector3.right)/2*60;


		Aquarium1[0].Emit(particle0);
		Aquarium1[1].Emit(particle1);
		Aquarium1[2].Emit(particle2);
	}


    /// <summary>
    /// Cross fires both the vertical and horizontal pairs, four particles in all. Any other
    /// LightType value emits nothing.
    /// </summary>
    public void EmmitLigtning(ItemCoords coords, LightType type)
    {
        Vector3 itemCoords = GetPostitionByItemCoords(coords);

        switch (type)
        {
            case LightType.Vertical:
                EmmitVertical(itemCoords);
                break;
            case LightType.Horizontal:
                EmmitHorizontal(itemCoords);
                break;
            case LightType.Cross:
                EmmitVertical(itemCoords);
                EmmitHorizontal(itemCoords);
                break;
        }
    }

	/// <summary>
	/// Two LineParticle particles leave the cell in opposite directions at 1536 units per second.
	/// They are rotated 90 and 270 degrees so the sprite lines up with the vertical path.
	/// </summary>
	private void EmmitVertical(Vector3 pos)
		{
			ParticleSystem.Particle particle0 = new ParticleSystem.Particle();
			particle0.position = pos;
			
			particle0.size = LineParticle.startSize;
			particle0.color = LineParticle.startColor;
			particle0.startLifetime = LineParticle.startLifetime;
			particle0.lifetime = LineParticle.startLifetime;			
			particle0.velocity = Vector3.up * 1536;
			particle0.rotation = 90;
		
			ParticleSystem.Particle particle1 = new ParticleSystem.Particle();
			particle1.position = pos;
			particle1.size = LineParticle.startSize;
			particle1.color = LineParticle.startColor;
			particle1.startLifetime = LineParticle.startLifetime;
			particle1.lifetime = LineParticle.startLifetime;
			particle1.velocity = Vector3.down * 1536;
			particle1.rotation = 270;
			
			LineParticle.Emit(particle0);
			LineParticle.Emit(particle1);

        }

        /// <summary>
        /// The horizontal counterpart, with rotations 0 and 180 for the leftward and rightward
        /// pieces.
        /// </summary>
        private void EmmitHorizontal(Vector3 pos)
        {
            ParticleSystem.Particle particle0 = new ParticleSystem.Particle();
            particle0.position = pos;

            particle0.size = LineParticle.startSize;
            particle0.color = LineParticle.startColor;
            particle0.startLifetime = LineParticle.startLifetime;
            particle0.lifetime = LineParticle.startLifetime;
            particle0.velocity = Vector3.left * 1536;
            particle0.rotation = 0;

            ParticleSystem.Particle particle1 = new ParticleSystem.Particle();
            particle1.position = pos;
            particle1.size = LineParticle.startSize;
            particle1.color = LineParticle.startColor;
            particle1.startLifetime = LineParticle.startLifetime;
            particle1.lifetime = LineParticle.startLifetime;
            particle1.velocity = Vector3.right * 1536;
            particle1.rotation = 180;


            LineParticle.Emit(particle0);
            LineParticle.Emit(particle1);
        }
		

    /// <summary>
    /// Picks a colour by stone type and always emits through the Conch systems. Types without a
    /// case keep white.
    /// </summary>
    public void EmmitStone(ItemCoords coords, ItemType type)
    {
        Color color = Color.white;

        switch (type)
        {
            case ItemType.StoneBlue:
                // The index order here must match the order of stoneColors as set in the
                // inspector.
                color = stoneColors[0];
                break;

            case ItemType.StoneGreen:
                color = stoneColors[1];
                break;

            case ItemType.StonePurple:
                color = stoneColors[2];
                break;
            case ItemType.StoneRed:
                color = stoneColors[3];
                break;
            case ItemType.StoneWhite:
                color = stoneColors[4];
                break;
            case ItemType.StoneYellow:
                color = stoneColors[5];
                break;               
        }


        EmmitStoneParticle(coords, Conch, color);          

    }

    /// <summary>
    /// Emits four pieces, one per system in targetParticle, all tinted targetColor instead of the
    /// systems' own start colour. The directions are up-left (factor 90–120), up-right (70),
    /// down-right (60) and down-left (60), each a halved diagonal of length about 0.71.
    /// </summary>
    private void EmmitStoneParticle(ItemCoords coords, ParticleSystem[] targetParticle, Color targetColor)
    {
        Vector3 itemCoords = GetPostitionByItemCoords(coords);

        ParticleSystem.Particle particle0 = new ParticleSystem.Particle();
        particle0.position = itemCoords;
        particle0.size = targetParticle[0].startSize;
        particle0.color = targetColor;
        particle0.startLifetime = targetParticle[0].startLifetime;
        particle0.lifetime = targetParticle[0].startLifetime;
        particle0.velocity = (Vector3.up + Vector3.left) / 2 * UnityEngine.Random.Range(90f, 120f);

        ParticleSystem.Particle particle1 = new ParticleSystem.Particle();
        particle1.position = itemCoords;
        particle1.size = targetParticle[1].startSize;
        particle1.color = targetColor;
        particle1.startLifetime = targetParticle[1].startLifetime;
        particle1.lifetime = targetParticle[1].startLifetime;
        particle1.velocity = (Vector3.up + Vector3.right) / 2 * 70;

        ParticleSystem.Particle particle2 = new ParticleSystem.Particle();
        particle2.position = itemCoords;
        particle2.size = targetParticle[2].startSize;
        particle2.color = targetColor;
        particle2.startLifetime = targetParticle[2].startLifetime;
        particle2.lifetime = targetParticle[2].startLifetime;
        particle2.velocity = (Vector3.down + Vector3.right) / 2 * 60;

        ParticleSystem.Particle particle3 = new ParticleSystem.Particle();
        particle3.position = itemCoords;
        particle3.size = targetParticle[3].startSize;
        particle3.color = targetColor;
        particle3.startLifetime = targetParticle[3].startLifetime;
        particle3.lifetime = targetParticle[3].startLifetime;
        particle3.velocity = (Vector3.down + Vector3.left) / 2 * 60;


        targetParticle[0].Emit(particle0);
        targetParticle[1].Emit(particle1);
        targetParticle[2].Emit(particle2);
        targetParticle[3].Emit(particle3);
    }
}
