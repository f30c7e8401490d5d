/*
 * Records the results of one permission request as a map from permission name to response code. It
 * answers whether all permissions, or one named permission, were granted. A response counts as
 * granted when it equals the Granted field, which stays 0 unless a caller sets it. SetList
 * replaces the whole map on each call.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace TelviRen.Services
{
    public class PermissionHelper
    {
        public int RequestId { get; } = 8050;

        public Dictionary<string, int> _list;
        /// <summary>
        /// Response value that counts as approval; 0 by default.
        /// </summary>
        public int Granted;

        public PermissionHelper ()
        {
        }

        public Dictionary<string, int> PermissionApprovelList
        {
            get
            {
                // Created on first read, so callers never see a null map.
                if (_list == null)
                {
                    _list = new Dictionary<string, int>();
                }

                return _list;
            }
            set
            {
                _list = value;
            }
        }

        public void SetList(int requestCode, string[] list, int[] userResponse)
        {
            // Any earlier results are dropped first. Null or length-mismatched arrays leave the
            // map empty, and a repeated permission name makes Add throw.
            PermissionApprovelList = new Dictionary<string, int>();

            if (list != null && userResponse != null && list.Length == userResponse.Length)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    PermissionApprovelList.Add(list[i], userResponse[i]);
                }
            }
        }

        public bool IsAllApproved()
        {
            // An empty map counts as all approved, so before any response is recorded this returns
            // true.
            return (PermissionApprovelList.Count == 0) || PermissionApprovelList.All(p => p.Value == Granted );
        }

        public bool IsApproved(string permissionName)
        {
            var result = false;
            int permissionValue;
            try
            {
                // Unknown permission names give false.
                if (PermissionApprovelList.ContainsKey(permissionName))
                    if (PermissionApprovelList.TryGetValue(permissionName, out permissionValue))
                        result = permissionValue == Granted;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }
    }
}
