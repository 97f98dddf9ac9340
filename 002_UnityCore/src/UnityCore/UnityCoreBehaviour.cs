/*
 * Base behaviour that gives subclasses two tools: deferring work until GlobalState is ready, and
 * per-object blockades. Each Block registers a named token with the global blockade service,
 * Unblock removes it by name, and destroying the object removes whatever tokens remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityCore.Service.Blockade;
using UnityEngine;

namespace UnityCore
{
    public abstract class UnityCoreBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Created on the first Block; keyed by name, so an object holds at most one token per
        /// name.
        /// </summary>
        private Dictionary<string, BlockadeToken> blockadeTokens;

        protected void WhenGlobalStateIsReady(Action action)
        {
            // Otherwise the action runs on the first later frame that finds GlobalState ready.
            if (GlobalState.Ready)
            {
                action.Invoke();
            }
            else
            {
                StartCoroutine(WaitForGlobalState(action));
            }
        }

        protected virtual void OnDestroy()
        {
            // Without this, tokens still held at destroy would stay registered in the service.
            RemoveAllBlockadeTokens();
        }

        protected IBlockadeService Blockade {
            get { return GlobalState.Get<IBlockadeService>(); }
        }
        protected void Block(BlockadeType type)
        {
            // Keys the token by the type's name, so it pairs with Unblock(type).
            Block(type, type.ToString());
        }
        protected void Block(BlockadeType type, string name)
        {
            blockadeTokens = blockadeTokens ?? new Dictionary<string, BlockadeToken>();
            // A repeated name is ignored, so blocks do not stack: one Unblock releases the token
            // however many times Block ran.
            if (!blockadeTokens.ContainsKey(name))
            {
                BlockadeToken token = new BlockadeToken(this, type);
                blockadeTokens.Add(name, token);
                Blockade.Add(token);
            }
        }
        protected void Unblock(BlockadeType type)
        {
            Unblock(type.ToString());
        }
        protected void Unblock(string name)
        {
            BlockadeToken token;
            if (null != blockadeTokens && blockadeTokens.TryGetValue(name, out token))
            {
                Blockade.Remove(token);
                blockadeTokens.Remove(name);
            }
        }
        protected void RemoveAllBlockadeTokens()
        {
            if (null != blockadeTokens)
            {
                IBlockadeService blockade = Blockade;
                foreach (KeyValuePair<string, BlockadeToken> kvp in blockadeTokens)
                {
                    blockade.Remove(kvp.Value);
                }
                blockadeTokens.Clear();
            }
        }

        private IEnumerator WaitForGlobalState(Action action)
        {
            do
            {
                yield return null;
            } while (!GlobalState.Ready);
            action.Invoke();
        }
    }
}
