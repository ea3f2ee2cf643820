/*
 * Declares one query that returns calendar events as a List for a required start and end DateTime.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data.Common;
using WebApi.DataAccess;
using WebApi.Models;
using WebApi.Models.DataModels;

namespace WebApi.DataAccess.Data.Repository
{
    public interface ITimeOffPolicyRepository
    {

        List<CalendarEvent_DTO> Get(DateTime startDate, DateTime endDate);

    }
}
