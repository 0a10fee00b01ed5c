using UnityEngine;

namespace TELVILIO
{
	/// <summary>
	/// Class that hold data for the spawned furniture in the Game Generated Furniture In Servers
	/// </summary>
	public class UserFurnitureData
	{
		public string FurnitureID;
		public bool IsPlaced;
		public PositionData Position;
		public int RotationIdx;
		public int ColorIdx;
		/// this can either be an attachment pattern or a preplaced point id
		public FurnitureAttachment AttachedTo;

		public UserFurnitureData()
		{
		}

		public UserFurnitureData (string furnitureID, bool isPlaced, PositionData position, int rotationIdx, int colorIdx, FurnitureAttachment attachTo)
		{
			this.FurnitureID = furnitureID;
			this.IsPlaced = isPlaced;
			this.Position = position;
			this.RotationIdx = rotationIdx;
			this.ColorIdx = colorIdx;
			// The attachment is copied so this instance does not share it with the caller;
			// attachTo must not be null.
			this.AttachedTo = new FurnitureAttachment(attachTo.FurnitureGID, attachTo.PosIdx);
		}

		public UserFurnitureData(string furnitureID, bool isPlaced, PositionData position, int rotationIdx, int colorIdx)
		{
			this.FurnitureID = furnitureID;
			this.IsPlaced = isPlaced;
			this.Position = position;
			this.RotationIdx = rotationIdx;
			this.ColorIdx = colorIdx;
			// An empty GID with index 0 marks furniture that is not attached to anything.
			this.AttachedTo = new FurnitureAttachment(string.Empty, 0);
		}

		/// <summary>
		/// Positions within 0.01 on both axes count as unchanged, to absorb float noise.
		/// FurnitureID is not compared. Both Position and AttachedTo must be non-null.
		/// </summary>
		public static bool IsChanged(UserFurnitureData a, UserFurnitureData b)
		{
			bool isChanged = false;

			if (a.IsPlaced != b.IsPlaced
			    || a.RotationIdx != b.RotationIdx
			    || a.ColorIdx != b.ColorIdx
			    || Mathf.Abs(a.Position.X - b.Position.X) >= 0.01f
			    || Mathf.Abs(a.Position.Y - b.Position.Y) >= 0.01f
			    || a.AttachedTo.FurnitureGID != b.AttachedTo.FurnitureGID
			    || a.AttachedTo.PosIdx != b.AttachedTo.PosIdx)
			{
				isChanged = true;
			}

			return isChanged;
		}

		/// <summary>
		/// Position and AttachedTo are rebuilt so edits to the copy do not reach the original; the
		/// string and value fields are copied directly.
		/// </summary>
		public UserFurnitureData Clone()
		{
			var userFurnitureDatum = (UserFurnitureData) this.MemberwiseClone();
			userFurnitureDatum.Position = new PositionData(this.Position.X, this.Position.Y);
			userFurnitureDatum.AttachedTo = new FurnitureAttachment(this.AttachedTo.FurnitureGID, this.AttachedTo.PosIdx);
			
			return userFurnitureDatum;
		}
	}
	
	/// <summary>
	/// This class can stands for two things: can either be an attachment pattern or a preplaced point id
	/// </summary>
	public class FurnitureAttachment
	{
		public string FurnitureGID;
		public int PosIdx;

		public FurnitureAttachment()
		{
		}

		public FurnitureAttachment(string gid, int idx)
		{
			this.FurnitureGID = gid;
			this.PosIdx = idx;
		}
	}
}
