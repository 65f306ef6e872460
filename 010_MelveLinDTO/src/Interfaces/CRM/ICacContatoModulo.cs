/*
 * Contract for creating and maintaining CRM contacts, keyed by empresa, revenda and contact
 * number. Most members take an optional IDbTransaction, so a caller can chain steps inside one
 * transaction, such as creating a contact, linking another invoice to it and setting its
 * situation. Note that contact keys are long everywhere, while NovoContato returns an int.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Interfaces.CRM
{
    public interface ICacContatoModulo
    {
        /// <summary>
        /// Origem_Trafego is an int? without a default, so it must be passed even when null;
        /// pDataHoraContato is a string that defaults to "0". A call with exactly twenty positional
        /// arguments binds to the shorter overload, because C# prefers the candidate that fills
        /// every parameter without defaults. To reach this form with twenty arguments, add a 21st
        /// argument or a named one.
        /// </summary>
        int NovoContato(string Situacao, string Des_Contato, string Ativo_Passivo, string Origem, int Departamento, long Tipo, long Sub_Tipo, int Usuario, int Encaminhado, int Cliente, int Forma, int? Origem_Trafego, int Empresa, int Revenda, long ContatoOrigem, string pDataHoraContato = "0", string TipoAtendimento = "", string TipoTrafego = "", int Ano_Agenda = 0, int Mes_Agenda = 0, bool bPbPrevenda = false, bool bOrigemIntegracao = false, string tipoTransacao = null, string idLeadRennotia = null, IDbTransaction transaction = null);
        /// <summary>
        /// The short named form of NovoContato; its arguments go, in order, to the parameters of the full form.
        /// </summary>
        int NovoContato(string cds, string cdt, string emp, string fim, int fop, long tpc, long stp, int usu, int ili, int cnp, int fcn, int? orm, int empresa, int revenda, long idVisitaPortal, string parcelas, string cmp, string pmp, int codFilial, int tentativas);
        /// <summary>
        /// Returns a plain int, while AtualizarTipoRevisaoServico accepts an int? that may be null.
        /// </summary>
        int ObterTipoRevisaoServico(int empresa, int revenda, long contato, IDbTransaction transaction = null);
        bool GetContatoOriginadoAlertaOuCampanha(int empresa, int revenda, long contato, IDbTransaction transaction = null);
        int? NovoContatoReparoPend(CacContatoReparoPendenteParametros pParametros, IDbTransaction transaction = null);
        void AlteraClienteDepartamentoContato(int empresa, int revenda, long contato, int departamento, long cliente);
        /// <summary>
        /// Takes the same char?/long? pair as UpdateContatoIndevido, but here the key comes first
        /// and the pair last; UpdateContatoIndevido puts the pair first, so positional calls must
        /// follow each signature exactly.
        /// </summary>
        void AlteraContatoRefereNF(int empresa, int revenda, long contato, char? refereOutraNF, long? contatoCancelIndevida, IDbTransaction transaction = null);
        void UpdateContatoIndevido(char? nFRefNotaCancel, long? contatoCancelIndevida, int empresa, int revenda, long contato, IDbTransaction transaction = null);
        CacDetalheContatoModel DadosContato(int empresa, int revenda, long contato, IDbTransaction transaction = null);
        /// <summary>
        /// Takes the key as a CacContatoBaseModel instead of three separate numbers, as
        /// ObterClienteDepartamento also does.
        /// </summary>
        OutraNFContatoCancelIndevidaModel ObterOutraNFContatoCancelIndevida(CacContatoBaseModel identificadorRegistro, IDbTransaction transaction = null);
        ClienteDepartamentoModel ObterClienteDepartamento(CacContatoBaseModel identificadorRegistro, IDbTransaction transaction = null);
        /// <summary>
        /// Has no transaction parameter, so a caller cannot pass it an open transaction.
        /// </summary>
        char? RetornaOrigemContato(int empresa, int revenda, long contato);
        IEnumerable<CacContatoModel> ListarContatoPorNroOs(int empresa, int revenda, int nroOs);
        int UpdateCacContatoSituacao(int empresa, int revenda, long contato, string situacao, DateTime? dtaProcessamento, IDbTransaction transaction = null);
        void AtualizarTipoRevisaoServico(int empresa, int revenda, long contato, int? tipoRevisaoServico, IDbTransaction transaction = null);
        /// <summary>
        /// Here the transaction parameter is named dbTransaction; excluirOs is false unless it is
        /// passed.
        /// </summary>
        void FecharContato(int empresa, int revenda, long contato, bool excluirOs = false, IDbTransaction dbTransaction = null);
        DadosContatoFichaSeguimento RetornaDadosContatoFichaSeguimento(int empresa, int revenda, long contato, string chassi, IDbTransaction transaction = null);
        /// <summary>
        /// Looks up by client rather than by contact; ativoPassivo defaults to "A".
        /// </summary>
        string RetornaIniciativa(int empresa, int revenda, int cliente, string ativoPassivo = "A", IDbTransaction transaction = null);
        void UpdateCacContatoLembrar(int empresa, int revenda, long contato, int lembrar, IDbTransaction transaction = null);
        void AtualizaChassiContato(int empresa, int revenda, long contato, string chassi, IDbTransaction transaction = null);
    }
}
