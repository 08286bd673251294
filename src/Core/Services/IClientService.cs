/*
 * Async contract for client data: the client list, a profile, all or today's schedules, directions
 * text, client photos, shift notes, a POC type PDF response and schedule info. Most calls take an
 * optional CancellationToken that defaults to none; GetClientScheduleInfo and GetPocTypePdf take
 * only a parameter object.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    public interface IClientService
    {
        Task<TResult> GetClientScheduleInfo(JClientsSchedulesParams Params);
        Task<List<ClientItem>> GetClientListAsync(CancellationToken cancellationToken = default(CancellationToken));
        Task<ClientDetailsItem> GetClientProfileAsync(int ClientNo, CancellationToken cancellationToken = default(CancellationToken));
        Task<List<SchedueleItem>> GetClientAllSchedulesAsync(int ClientNo, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Same signature as GetClientAllSchedulesAsync; only the choice of method separates
        /// today's schedules from all of them.
        /// </summary>
        Task<List<SchedueleItem>> GetClientTodaySchedulesAsync(int ClientNo, CancellationToken cancellationToken = default(CancellationToken));

        Task<string> GetClientDirection(int ClientNo, CancellationToken cancellationToken = default(CancellationToken));

        Task<JPocTypeResponse> GetPocTypePdf(JPocTypeParam Param);
        Task<List<GalleryImage>> GetClientPhotoAsync(JclientPhotoParam param, CancellationToken cancellationToken = default(CancellationToken) );
        Task<List<ClientShiftNotesItem>> GetClientShiftNoteListAsync(JShiftNotesParam param, int shiftNotesBy,CancellationToken cancellationToken = default(CancellationToken));
        
    }
}
