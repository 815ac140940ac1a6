/*
 * Component that calls onPostRender on registered relators in the order they were added. Adding a
 * relator twice logs a warning and keeps one entry, and removing one that is absent logs an error.
 * The list is created in Awake, so the add and remove methods cannot be used before that.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComRenderRelation : MonoBehaviour
{
	LinkedList<CRelator> callObjects;
	
	public void addRelator( CRelator relator )
	{
		if ( callObjects.Contains( relator ) )
			relator.warning( "Already added to RenderRelation" );
		else 
			callObjects.AddLast( relator );
	}
	
	public void removeRelator( CRelator relator )
	{
		if ( callObjects.Contains( relator ) )
			callObjects.Remove( relator );
		else
			relator.error( "Not found in RenderRelation" );
	}
	
	public bool relatorIsExists( CRelator relator )
	{
		return callObjects.Contains( relator );
	}
	
	void Awake()
	{
		callObjects = new LinkedList<CRelator>();
	}
	
	void OnPostRender()
	{
		try
		{
			// The try wraps the whole loop, so one exception skips the remaining relators for this
			// frame; a relator that removes itself during its call also ends the walk, since a
			// removed node's Next is null.
			LinkedListNode<CRelator> node = callObjects.First;
			while ( node != null )
			{
				node.Value.onPostRender();
				node = node.Next;
			}
		}
		catch( System.Exception exception )
		{
			Fwk.makeException( exception );
		}
	}
}
