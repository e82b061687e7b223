// Stand-in for Photon PUN's PhotonView: a network identity on a GameObject. Scene views (ownerId 0, viewID set
// by the scene builder, the same on every client) belong to the master client; views from
// PhotonNetwork.Instantiate belong to the local player. RPCs reach the methods of that name on the object's
// MonoBehaviours; the observed components get OnPhotonSerializeView.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID;
	public int ownerId;
	public List<Component> ObservedComponents = new List<Component>();

	public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; } }
	public PhotonPlayer owner { get { return ownerId == 0 ? PhotonNetwork.masterClient : PhotonNetwork.find(ownerId); } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.rpc(this, methodName, target, null, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonNetwork.rpc(this, methodName, PhotonTargets.Others, targetPlayer, parameters);
	}

	internal void execute(string method, object[] args, PhotonPlayer sender)
	{
		bool found = false;
		foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) {
			MethodInfo mi = find(mb, method, args.Length);
			if (mi == null)
				continue;
			found = true;
			invoke(mi, mb, mi.GetParameters().Length > args.Length ? args.Append(new PhotonMessageInfo(sender, this)).ToArray() : args);
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + method + "\" that takes " + args.Length + " argument(s)");
	}

	internal void serialize(PhotonStream stream, PhotonPlayer sender)
	{
		foreach (Component c in ObservedComponents) {
			MethodInfo mi = c == null ? null : find(c, "OnPhotonSerializeView", 2);
			if (mi != null)
				invoke(mi, c, new object[] { stream, new PhotonMessageInfo(sender, this) });
		}
	}

	// The engine's SendMessage lookup (any visibility, the class or a base class); an extra PhotonMessageInfo parameter is allowed.
	static MethodInfo find(object target, string name, int argc)
	{
		MethodInfo mi = Engine.FindMethod(target.GetType(), name, argc);
		if (mi == null) {
			mi = Engine.FindMethod(target.GetType(), name, argc + 1);
			if (mi != null && mi.GetParameters()[argc].ParameterType != typeof(PhotonMessageInfo))
				mi = null;
		}
		return mi;
	}

	static void invoke(MethodInfo mi, object target, object[] args)
	{
		try {
			mi.Invoke(target, args);
		} catch (TargetInvocationException e) {
			Debug.LogError(e.InnerException.ToString());
		} catch (System.ArgumentException e) {
			Debug.LogError("RPC " + mi.Name + ": " + e.Message);
		}
	}
}
