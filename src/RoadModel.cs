/*
 * Holds road nodes in order in a linked list, which starts empty.
 */
using System.Collections.Generic;


public class RoadModel {
    public LinkedList<RoadNodeModel> roadNodes = new LinkedList<RoadNodeModel>();
}
