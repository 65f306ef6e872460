/*
 * Holds a vehicle's photos and their web integration state. There are five byte[] image slots,
 * each with an optional EnviaFoto char. Frente, Traseira, Lateral and Interna also each have an Id
 * and a Status string, while FotoDocumento has neither.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public  class FotosVeiculoModel
    {
         /// <summary>
         /// Range caps Empresa at six digits, 0 to 999999; a value of 1000000 fails with the
         /// message shown.
         /// </summary>
         [Required()]
         [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required()]
        [MaxLength(20)]
        public string Veiculo { get; set; }
        /// <summary>
        /// Being char?, each flag can stay null when the caller does not say whether that photo is
        /// sent.
        /// </summary>
        public char? EnviaFotoDocumento { get; set; }
        public char? EnviaFotoFrente { get; set; }
        public char? EnviaFotoLateral { get; set; }
        public char? EnviaFotoInterna { get; set; }
        public char? EnviaFotoTraseira { get; set; }

        public byte[] FotoFrente { get; set; }
        public byte[] FotoTraseira { get; set; }
        public byte[] FotoLateral { get; set; }
        public byte[] FotoInterna { get; set; }
        public byte[] FotoDocumento { get; set; }
        public string Modelo { get; set; }
        public string IdIntegracaoWeb { get; set; }
        /// <summary>
        /// DtaUltimaIntegracaoWeb is a non-nullable DateTime, so an unset value reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DtaUltimaIntegracaoWeb { get; set; }
        public string IdFotoFrente { get; set; }
        public string IdFotoTraseira { get; set; }
        public string IdFotoLateral { get; set; }
        public string IdFotoInterna { get; set; }
        public string StatusFotoFrente { get; set; }
        public string StatusFotoTraseira { get; set; }
        public string StatusFotoLateral { get; set; }
        public string StatusFotoInterna { get; set; }
        public string PossuiRegistroWebParaAtualizar { get; set; }
    }
}
