using System;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.Infra.Modulos;

namespace MelveLin.CRM.Modulo
{
    public partial class CacProvidenciaModulo : BaseModulo, ICacProvidenciaModulo
    {
        /// <summary>
        /// The short form of NovaProvidencia: a follow-up without a date for a new contact and without
        /// a motive (-1, as the callers of the full form pass when there is none); the other values
        /// keep the full form's defaults.
        /// </summary>
        public int NovaProvidencia(int iPfEmpresa, int iPfRevenda, long iPfContato, int iPfUsuario, int iPfUsuarioEncaminhado,
                                   int iPfFormaContato, int iPfFormaNovoContato, string sPfDescricao)
        {
            return NovaProvidencia(iPfEmpresa, iPfRevenda, iPfContato, iPfUsuario, iPfUsuarioEncaminhado,
                iPfFormaContato, iPfFormaNovoContato, sPfDescricao, null, -1);
        }

        /// <summary>
        /// The named form of NovaProvidencia: each argument goes, in order, to the parameter of the
        /// full form at the same place (providencia = iPfUsuario, servicoRealizado = iPfUsuarioEncaminhado,
        /// detencao = iPfFormaContato, dtoformaContato = iPfFormaNovoContato, ere = sPfDescricao,
        /// fim = Ipfmotivo, aco = Atividade, abe = sPfTentativaValida, per = sPfVendaPerdida,
        /// cl = sPfAgendaTipoProvidencia, res = sPfReclamacao), without a date for a new contact.
        /// </summary>
        public int NovaProvidencia(int empresa, int revenda, long contato, int providencia, int servicoRealizado,
                                   int detencao, int dtoformaContato, string ere, int fim,
                                   string aco, string abe, string per, string cl, string res)
        {
            return NovaProvidencia(empresa, revenda, contato, providencia, servicoRealizado,
                detencao, dtoformaContato, ere, null, fim, aco, abe, per, cl, res);
        }
    }
}
