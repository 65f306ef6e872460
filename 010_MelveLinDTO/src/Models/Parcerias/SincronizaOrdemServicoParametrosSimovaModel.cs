/*
 * Carries an array of Romaneios integers as the parameter for service-order synchronisation.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaOrdemServicoParametrosSimovaModel
    {
        public int[] Romaneios { get; set; }
    }
}
