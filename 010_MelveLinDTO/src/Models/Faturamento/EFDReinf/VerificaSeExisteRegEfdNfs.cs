/*
 * Single flag; the empty constructor leaves ExisteRegEfdNfs false until it is set.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class VerificaSeExisteRegEfdNfs
    {
        public Boolean ExisteRegEfdNfs { get; set; }

        public VerificaSeExisteRegEfdNfs()
        {

        }
    }
}
