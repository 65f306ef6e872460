/*
 * Update record for a history entry that holds the original values of all four key parts beside
 * the new ones, so any of Cliente, DtaRegistro, Tipo or Sequencia can change. Other fields come
 * from the new data only, and null arguments throw NullReferenceException.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteHistoricoUpdateModel : FatClienteHistoricoModel
    {
        public int OriginalCliente { get; set; }
        public DateTime OriginalDtaRegistro { get; set; }
        public char OriginalTipo { get; set; }
        public int OriginalSequencia { get; set; }

        public FatClienteHistoricoUpdateModel(FatClienteHistoricoModel registroBase, FatClienteHistoricoBaseModel registroOriginal)
        {
            OriginalCliente = registroOriginal.Cliente;
            Cliente = registroBase.Cliente;

            OriginalDtaRegistro = registroOriginal.DtaRegistro;
            DtaRegistro = registroBase.DtaRegistro;

            OriginalTipo = registroOriginal.Tipo;
            Tipo = registroBase.Tipo;

            Observacao = registroBase.Observacao;
            // Array assignment shares the reference, so FotoHistorico is the same byte array as in
            // registroBase, not a copy.
            FotoHistorico = registroBase.FotoHistorico;

            OriginalSequencia = registroOriginal.Sequencia;
            Sequencia = registroBase.Sequencia;
            Usuario = registroBase.Usuario;
            UsuarioUltAlterou = registroBase.UsuarioUltAlterou;
        }
    }
}
