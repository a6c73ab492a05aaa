/*
 * A ring opponent that uses BasicRingOpponent's behaviour with no changes.
 */
using UnityEngine;

public class Unknown4Opponent : BasicRingOpponent {

}
