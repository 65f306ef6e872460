/*
 * Version row that repeats GetModeloToy's key of company, dealership and 64-bit brand and model
 * codes, then adds a 64-bit version code, a 100-character name and a 20-character FIPE code.
 */
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class GetVersaoToy
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Int64 CodigoMarca { get; set; }
        public Int64 CodigoModelo { get; set; }
        public Int64 VersaoModelo { get; set; }
        [MaxLength(100)]
        public string NomeVersao { get; set; }
        [MaxLength(20)]
        public string CodigoFipeVersao { get; set; }

    }
}
