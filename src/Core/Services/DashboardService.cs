/*
 * Implements IDashboardService with only an empty constructor and no other members.
 */
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.DL;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Utility;
using SQLite;

namespace DraveTo.Core.Services
{
    public class DashboardService : IDashboardService
    {
        public DashboardService()
        {

        }
    }
}
