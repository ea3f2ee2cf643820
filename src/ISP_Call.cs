/*
 * Declares a stored-procedure runner that takes a procedure name and optional Dapper
 * DynamicParameters. It can return a typed list, return nothing, or return one scalar. It extends
 * IDisposable, so whoever creates it must dispose it.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace WebApi.DataAccess.Data.Repository
{
    public interface ISP_Call : IDisposable
    {
        IEnumerable<T> ReturnList<T>(string procedureName, DynamicParameters param = null);
        void ExecuteWithoutReturn(string procedureName, DynamicParameters param = null);

        /// <summary>
        /// The generic T is the type the single returned value is read as.
        /// </summary>
        T ExecuteReturnScaler<T>(string procedureName, DynamicParameters param = null);
    }
}
