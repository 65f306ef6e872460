/*
 * Update parameters for a portal work-order record. The first group holds the values to write and
 * the Original* group holds the key of the row as it was. Filling both lets the key itself change.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Parameters of the RENNOTIA_PORTAL_CLIENTES_OS_CIT update: the new values of the record and,
    /// as Original*, the key of the row being changed.
    /// </summary>
    public class RennotiaPortalClientesOsCitUpdateModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string TipoServico { get; set; }
        public string DesSolicitacao { get; set; }
        public char StatusPortalClientesRennotia { get; set; }
        public DateTime DtaEnvioRennotia { get; set; }
        /// <summary>
        /// The row is found by these four; example: renumbering work order 100 to 101 sets
        /// OriginalNroOs 100 and NroOs 101.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroOs { get; set; }
        public string OriginalTipoServico { get; set; }

        /// <summary>
        /// The empty constructor allows building by object initializer or deserialization.
        /// </summary>
        public RennotiaPortalClientesOsCitUpdateModel() { }

        /// <summary>
        /// New values are copied from registro and the old key from identificadorRegistro; a null
        /// argument throws NullReferenceException.
        /// </summary>
        public RennotiaPortalClientesOsCitUpdateModel(RennotiaPortalClientesOsCitModel registro, RennotiaPortalClientesOsCitBaseModel identificadorRegistro)
        {
            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            NroOs = registro.NroOs;
            TipoServico = registro.TipoServico;
            DesSolicitacao = registro.DesSolicitacao;
            StatusPortalClientesRennotia = registro.StatusPortalClientesRennotia;
            DtaEnvioRennotia = registro.DtaEnvioRennotia;

            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalRevenda = identificadorRegistro.Revenda;
            OriginalNroOs = identificadorRegistro.NroOs;
            OriginalTipoServico = identificadorRegistro.TipoServico;
        }
    }
}
