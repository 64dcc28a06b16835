using UnityEngine;

[System.Serializable]
public class RoomConnection
{
	public Rect connection;
	public GenerationFlag requiredFlag;
	public GameFlag mapRequiredFlag;
	public GameObject optionalBlocker;
	public RoomConnectionDirection direction;
	public string label;
	public int flag;
	
	private GameObject _tempWallObject;
	
	public RoomConnection(Rect aConnection, RoomConnectionDirection aDirection, int aFlag)
	{
		connection = aConnection;
		direction = aDirection;
		flag = aFlag;
	}
	
	public RoomConnection(RoomConnectionDirection aDirection)
	{
		direction = aDirection;
	}
	
	public RoomConnectionDirection matchingDirection
	{
		get
		{
			// Directions other than the four cardinals map to CONNECTION_INVALID.
			RoomConnectionDirection otherdirection = RoomConnectionDirection.CONNECTION_INVALID;
			switch (direction)
			{
				case RoomConnectionDirection.CONNECTION_UP:
					otherdirection = RoomConnectionDirection.CONNECTION_DOWN;
					break;
				case RoomConnectionDirection.CONNECTION_DOWN:
					otherdirection = RoomConnectionDirection.CONNECTION_UP;
					break;
				case RoomConnectionDirection.CONNECTION_LEFT:
					otherdirection = RoomConnectionDirection.CONNECTION_RIGHT;
					break;
				case RoomConnectionDirection.CONNECTION_RIGHT:
					otherdirection = RoomConnectionDirection.CONNECTION_LEFT;
					break;
				default:
					break;
			}
			return otherdirection;
		}
	}
	
	public GameObject tempWallObject
	{
		get
		{
			return _tempWallObject;
		}
		set
		{
			_tempWallObject = value;
		}
	}

	//one type of connection must be different to another
	//conversely, connections of the same type will be 
	//available to connect to each other
	public int connectionType
	{
		get
		{
			// Packs direction, flag and size into one int: direction 2, flag 3, width 4, height 6
			// gives 200300406. Flag must stay under 1000 and width*100+height under 100000 or
			// fields overlap; large directions can overflow int.
			return (int)direction*100000000 + flag*100000 + ((int)connection.width*100 + (int)connection.height);
		}
	}
	
	//matching connection type for the other end
	//of this connection... a connection that has this 
	//connection's matching direction but is otherwise
	//the same type. so we can check if a random 
	//connection appears at a specific point in the 
	//piece out of several connections it may have
	public int matchingConnectionType
	{
		get
		{
			// Same packing with the opposite direction, so two ends join when one's
			// matchingConnectionType equals the other's connectionType.
			return (int)matchingDirection*100000000 + flag*100000 + ((int)connection.width*100 + (int)connection.height);
		}
	}
	
	public Vector2 connectionDirectionVector
	{
		get
		{
			// Unknown directions yield the zero vector.
			Vector2 vector = new Vector2();
			switch (direction)
			{
				case RoomConnectionDirection.CONNECTION_UP:
					vector = Vector2.up;
					break;
				case RoomConnectionDirection.CONNECTION_DOWN:
					vector = Vector2.down;
					break;
				case RoomConnectionDirection.CONNECTION_LEFT:
					vector = Vector2.left;
					break;
				case RoomConnectionDirection.CONNECTION_RIGHT:
					vector = Vector2.right;
					break;
				default:
					break;
			}
			return vector;
		}
	}
}
