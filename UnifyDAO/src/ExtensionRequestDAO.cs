/*
 * Reads and writes PendingRequest records in the "pendingrequests" collection of a LiteDB file
 * under the application's base directory. Each method opens its own LiteDatabase, does one
 * operation and disposes it, so calls share no connection or state. Caught exceptions are rethrown
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnifyDTO;
using LiteDB;

namespace UnifyDAO
{
    public class ExtensionRequestDAO
    {
        /// <summary>
        /// Built once per instance; LiteDB creates the file on first open if it is absent.
        /// </summary>
        String pendingDB = AppDomain.CurrentDomain.BaseDirectory + @"\DB\pending.db";

        public IList<PendingRequest> getAllRequests()
        {
            try
            {
                using (var db = new LiteDatabase(pendingDB))
                {
                    var col = db.GetCollection<PendingRequest>("pendingrequests");
                    // ToList materialises the results before the database is disposed, so the
                    // returned list stays usable.
                    return col.FindAll().ToList();
                }
            }
            catch (Exception ex)
            { throw; }
        }

        public PendingRequest getPendingRequest(String RequestId)
        {
            try
            {
                using (var db = new LiteDatabase(pendingDB))
                {
                    var col = db.GetCollection<PendingRequest>("pendingrequests");
                    // Case-sensitive ordinal match on RequestID; null when nothing matches, and
                    // only the first when several share the ID.
                    return col.Find(x => x.RequestID.Equals(RequestId)).FirstOrDefault();
                }
            }
            catch (Exception ex)
            { throw; }
        }

        public Boolean IsExist(String RequestId)
        {
            PendingRequest user = null;
            try
            {
                using (var db = new LiteDatabase(pendingDB))
                {
                    var col = db.GetCollection<PendingRequest>("pendingrequests");
                    user = col.Find(x => x.RequestID.Equals(RequestId)).FirstOrDefault();
                    // A found record still counts as absent if its RequestID is blank: a stored ID
                    // of "  " trims to length 0, giving false.
                    if(user != null && user.RequestID != null && user.RequestID.Trim().Length > 0)
                    {
                        return true;
                    }
                    else { return false; }
                }
            }
            catch (Exception ex)
            { throw; }
        }

        public Boolean Insert(PendingRequest req)
        {
            try
            {
                using (var db = new LiteDatabase(pendingDB))
                {
                    var collection = db.GetCollection<PendingRequest>("pendingrequests");
                    collection.Insert(req);
                    return true;
                }
            }
            catch (Exception ex)
            { throw; }
        }

        public Boolean Update(PendingRequest req)
        {
            try
            {
                using (var db = new LiteDatabase(pendingDB))
                {
                    var collection = db.GetCollection<PendingRequest>("pendingrequests");
                    // Returns true whenever no exception is thrown, whether or not a record with
                    // req's id existed.
                    collection.Update(req);
                    return true;
                }
            }
            catch (Exception ex)
            { throw; }
        }

        public Boolean Delete(int autoId)
        {
            try
            {
                using (var db = new LiteDatabase(pendingDB))
                {
                    var collection = db.GetCollection<PendingRequest>("pendingrequests");
                    // The int is used as the document id; true is returned even if no document had
                    // that id.
                    collection.Delete(autoId);
                    return true;
                }
            }
            catch (Exception ex)
            { throw; }
        }

    }
}
