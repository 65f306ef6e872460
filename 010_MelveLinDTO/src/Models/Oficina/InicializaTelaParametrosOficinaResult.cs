/*
 * Pairs the full workshop parameter record with the screen component states; both are null until
 * assigned.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
    {
    public class InicializaTelaParametrosOficinaResult
        {
        public OfiParametroCompletoModel ParametrosOficina { get; set; }
        public InicializaComponentesParametrosOficina ComponentesParametrosOficina { get; set; }
        }
    }
