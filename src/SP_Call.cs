/*
 * Runs stored procedures through Dapper on the connection of an injected ApplicationDbContext,
 * returning a single scalar, nothing, or rows mapped to T. Every call sends the name with
 * CommandType.StoredProcedure, so the name must be a procedure and not SQL text.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;

namespace WebApi.DataAccess.Data.Repository
{
    public class SP_Call : ISP_Call, IDisposable
    {
        private readonly ApplicationDbContext _db;

        public SP_Call(ApplicationDbContext db)
        {
            _db = db;
        }

        public T ExecuteReturnScaler<T>(string procedureName, DynamicParameters param = null)
        {
            return (T)Convert.ChangeType(_db.Database.GetDbConnection().ExecuteScalar<T>(procedureName, param, commandType:CommandType.StoredProcedure), typeof(T));
        }

        public void ExecuteWithoutReturn(string procedureName, DynamicParameters param = null)
        {
            _db.Database.GetDbConnection().Execute(procedureName, param, commandType: CommandType.StoredProcedure);
        }

        public IEnumerable<T> ReturnList<T>(string procedureName, DynamicParameters param = null)
        {
            return _db.Database.GetDbConnection().Query<T>(procedureName, param, commandType: CommandType.StoredProcedure);
        }

        /// <summary>
        /// Disposing this also disposes the context it was given, so nothing else may use that
        /// context afterwards.
        /// </summary>
        public void Dispose()
        {
            _db.Dispose();
        }
    }
}
