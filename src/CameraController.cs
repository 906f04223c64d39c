/*
 * Places a camera relative to the player car each frame, using one of several serialized presets,
 * and shakes it sideways after a hit. Start reads the saved preset from Configuration, takes half
 * the road width and picks a random skybox. Update then sets pitch, height and distance behind the
 * car, taking x either from the car or from that fixed half-width value. setPlayerCar must be
 * called before the first Update, because Update reads the car's position. setCollision starts a
 * short timed shake, and changeCamera steps through the presets and saves the choice.
 */
using System;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	/// <summary>
	/// Length in seconds of the side-to-side shake that setCollision starts.
	/// </summary>
	private const float cColisiontime = 0.1f;

	[Serializable]
	public class Camara
	{
		public float Altura;
		public float Inclinacion;
		public float DesplazamientoZ;
		public bool PlayerPos;
	}

	/// <summary>
	/// Indexed by the integer value of eCamara, so it needs an entry for each camera value below
	/// MaxCamaras.
	/// </summary>
	public CameraController.Camara[] Camaras;

	private Transform _playerCar;
    private GameObject carBody;
	private float _collisionTime;
	private float _coeficienteCollision;
	private float _posX;
	private eCamara _camaraActual;

    [SerializeField]
    private Material[] skys;
    private float desplazamientoX = 0.2f;

    private void Start()
	{
		this._camaraActual = Configuration.Instance.getCamara();
        this._posX = GameObject.Find("Game").GetComponent<Game>().AnchoRoad * 0.5f;
        base.transform.rotation = Quaternion.Euler(this.Camaras[(int)this._camaraActual].Inclinacion, 0f, 0f);

        this._collisionTime = 0f;
        // Random.Range with int bounds excludes the upper bound, so any material in skys can be
        // picked. An empty array would make the index throw.
        int randomsky = UnityEngine.Random.Range(0, skys.Length);
        RenderSettings.skybox = skys[randomsky];

        carBody = GameObject.Find("PlayerCarBody");
    }

    private void Update()
	{
        // The car body may not exist yet at Start, so it is searched for each frame until found.
        if (carBody == null)
        {
            carBody = GameObject.Find("PlayerCarBody");
        }

        // Reapplied every frame so that a preset switched by changeCamera gets its own pitch.
        base.transform.rotation = Quaternion.Euler(this.Camaras[(int)this._camaraActual].Inclinacion, 0f, 0f);

		// Example: a car at z 100 with DesplazamientoZ 5 puts the camera at z 95.
		float z = this._playerCar.position.z - this.Camaras[(int)this._camaraActual].DesplazamientoZ;
		Vector3 position;
        
		if (!this.Camaras[(int)this._camaraActual].PlayerPos)
		{
			position = new Vector3(this._posX, this.Camaras[(int)this._camaraActual].Altura, z);
        }
        else
		{
			position = new Vector3(this._playerCar.position.x, this.Camaras[(int)this._camaraActual].Altura, z);
            // Follow mode keeps the preset pitch and rolls against the car body's roll angle.
            if (carBody != null)
            {
                base.transform.rotation = Quaternion.Euler(new Vector3(this.Camaras[(int)this._camaraActual].Inclinacion, 0, -carBody.transform.eulerAngles.z));
            }
        }

		if (this._collisionTime > 0f)
		{
			this._collisionTime -= Time.deltaTime;
		}

		// The shake alternates sides in 0.025 s bands across the 0.1 s set by setCollision: right,
		// left, right, left.
		if (this._collisionTime > 0.075f)
		{
			position.x += desplazamientoX;
		}
		else
		{
			if (this._collisionTime > 0.05f)
			{
				position.x -= desplazamientoX;
			}
			else
			{
				if (this._collisionTime > 0.025f)
				{
					position.x += desplazamientoX;
				}
				else
				{
					if (this._collisionTime > 0f)
					{
						position.x -= desplazamientoX;
					}
					else
					{
						if (this._collisionTime > 0f)
						{
							position.x += desplazamientoX;
						}
					}
				}
			}
		}
		base.gameObject.transform.position = position;
	}

	public void setPlayerCar(Transform pCar)
	{
		this._playerCar = pCar;
	}

	public void setCollision(float pFuerza)
	{
        // Example: a force of 200 gives a 0.2 sideways offset during the shake.
        desplazamientoX = pFuerza * 0.001f;
        this._collisionTime = cColisiontime;
	}

	public void changeCamera()
	{
		// Wraps from the last preset back to Camara1. The new preset takes effect on the next
		// Update, which reads _camaraActual.
		this._camaraActual = (eCamara)((int)this._camaraActual + 1);
		if (this._camaraActual == eCamara.MaxCamaras)
		{
			this._camaraActual = eCamara.Camara1;
		}
		Configuration.Instance.setCamara(this._camaraActual);
	}
}
