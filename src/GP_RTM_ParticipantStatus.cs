/// <summary>
/// Different statuses of a player inside a room.
/// </summary>
public enum GP_RTM_ParticipantStatus {
    /// <summary>
    /// Explicit values 0 to 6 keep each status code fixed if the members are reordered.
    /// </summary>
    STATUS_NOT_INVITED_YET = 0,			// They don't have the room id and have never connected.
    STATUS_INVITED = 1,					// They have not joined the room yet, but have the room id.
    STATUS_JOINED = 2,					// They are actively connected to the room.
    STATUS_DECLINED = 3,				// They had an invite but clicked "Decline."
    STATUS_LEFT = 4,					// They were actively playing but later left the room.
    STATUS_FINISHED = 5,				// They were a part of the room but later finished their involvement 
    STATUS_UNRESPONSIVE = 6				// They are no longer actively connected to the room, but may reconnect to play again.
}
