/*
 * Maintains OFI_SEGUIMENTO and the link table OFI_SEGUIMENTO_TIPO_FROTA, which ties segments to
 * fleet types from OFI_TIPO_FROTA, and writes an audit entry after each insert, update and delete.
 * GetListas splits the fleet types into those linked to a segment and those not yet linked, which
 * the link post and delete methods then add to or remove from. None of these queries carry company
 * columns, and every audit call passes 1 for both empresa and revenda. Update and delete read the
 * current row first to supply the audit entry's previous state. The two delete methods use an
 * optional transaction for their read and delete, but not for the audit call.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    public class OfiSeguimentoModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public List<OfiSeguimentoModel> GetOfiSeguimento()
        {
            // GetSelectString has no WHERE clause, so this returns every segment, ordered by code.
            var query = GetSelectString() + " order by SEGUIMENTO";
            return DbContext.ObterLista<OfiSeguimentoModel>(query);
        }

        public ListasOfiSeguimento GetListas(int seguimento)
        {
            // Fleet types linked to this segment, joined to OFI_TIPO_FROTA for their description.
            var queryListaFrotasAdicionadas = $@"select OSTF.SEGUIMENTO as Seguimento,
                                    OSTF.TIPO_FROTA as TipoFrota,
                                    OTF.DESCRICAO as Descricao
                                  from OFI_TIPO_FROTA OTF, OFI_SEGUIMENTO_TIPO_FROTA OSTF
                                 where OTF.TIPO_FROTA = OSTF.TIPO_FROTA
                                   and OSTF.SEGUIMENTO = {seguimento}";

            // The complement: fleet types with no link row for this segment.
            var queryListaFrotas = $@"select TIPO_FROTA as TipoFrota, 
                                DESCRICAO as Descricao
                                from OFI_TIPO_FROTA
                                where TIPO_FROTA not in (select TIPO_FROTA
                                from OFI_SEGUIMENTO_TIPO_FROTA
                               where SEGUIMENTO = {seguimento})";

            ListasOfiSeguimento listas = new ListasOfiSeguimento();
            listas.Seguimento = seguimento;
            listas.FrotasIncluidas = DbContext.ObterLista<OfiTipoFrotaModel>(queryListaFrotasAdicionadas, true);
            listas.ListaFrotas = DbContext.ObterLista<OfiTipoFrotaModel>(queryListaFrotas, true);

            return listas;
        }

        public void PostOfiSeguimentoTipoFrota(OfiSeguimentoTipoFrotaModel model)
        {
            var query = $"insert into OFI_SEGUIMENTO_TIPO_FROTA(SEGUIMENTO, TIPO_FROTA) values ({model.Seguimento}, {model.TipoFrota})";
            DbContext.Execute(query);
            // The key joins segment and fleet type, so 3 and 7 give "3-7". empresa and revenda are
            // fixed at 1, since these tables have no such columns in the shown queries.
            _funcoesGerais.GravaLogAlteracao(empresa: 1, revenda: 1, tipoAlteracao: "I", tabela: "OFI_SEGUIMENTO_TIPO_FROTA", chave: $"{model.Seguimento}-{model.TipoFrota}", model, model);

        }
        /// <summary>
        /// A null tipoFrota widens both the audit read and the delete to every link of the segment.
        /// </summary>
        public void DeleteOfiSeguimentoTipoFrota(int seguimento, int? tipoFrota, IDbTransaction transaction = null)
        {
            // Read before the delete, inside the given transaction, so the audit entry keeps what
            // is being removed.
            var modelAntigo = DbContext.Obter<OfiSeguimentoTipoFrotaModel>($@"select SEGUIMENTO as Seguimento,
                                                                                     TIPO_FROTA as TipoFrota
                                                                                from OFI_SEGUIMENTO_TIPO_FROTA
                                                                               where SEGUIMENTO = {seguimento}
                                                                                     {(tipoFrota != null ? $" and TIPO_FROTA = {tipoFrota}" : "")}", null, transaction);

            var query = $@"delete from OFI_SEGUIMENTO_TIPO_FROTA
                                where SEGUIMENTO = {seguimento}
                                      {(tipoFrota != null ? $" and TIPO_FROTA = {tipoFrota}" : "")}";
            // The delete runs in the same transaction as the read when one is given; the audit
            // call below receives no transaction.
            DbContext.Execute(query, null, transaction);
            // For segment 3 the key is "3-7" when tipoFrota is 7, or just "3" when tipoFrota is
            // null.
            _funcoesGerais.GravaLogAlteracao(empresa: 1, revenda: 1, tipoAlteracao: "E", tabela: "OFI_SEGUIMENTO_TIPO_FROTA", chave: $"{seguimento}{(tipoFrota != null ? "-" + tipoFrota : "")}", objAnterior: modelAntigo, objAtual: modelAntigo);
        }

        private static string GetSelectString()
        {
            // This query has no WHERE clause, so callers append " where ..." themselves rather
            // than " and ...". The aliases match OfiSeguimentoModel.
            return @"SELECT SEGUIMENTO as Seguimento, DES_SEGUIMENTO as DesSeguimento FROM OFI_SEGUIMENTO";
        }

        public void PostOfiSeguimento(OfiSeguimentoModel model)
        {
            var query = @"insert into OFI_SEGUIMENTO  ( SEGUIMENTO , DES_SEGUIMENTO ) values (:Seguimento, :DesSeguimento)";
            DbContext.Execute(query, model);
            _funcoesGerais.GravaLogAlteracao(empresa: 1, revenda: 1, tipoAlteracao: "I", tabela: "OFI_SEGUIMENTO", chave: model.Seguimento.ToString(), model, model);

        }

        public void PutOfiSeguimento(OfiSeguimentoModel model, int seguimento)
        {
            // The previous state is captured before the update, for the audit entry.
            var modelAntigo = DbContext.Obter<OfiSeguimentoModel>(GetSelectString() + $" where SEGUIMENTO = {seguimento}");

            // SEGUIMENTO takes the model's value, so the code can change; the WHERE clause uses
            // the method argument.
            var query = $@"update OFI_SEGUIMENTO set
                                        SEGUIMENTO = :Seguimento,
                                        DES_SEGUIMENTO = :DesSeguimento
                                where SEGUIMENTO = {seguimento}";
            DbContext.Execute(query, model);
            // The log key uses the model's code, so a renumbered segment is logged under its new
            // code.
            _funcoesGerais.GravaLogAlteracao(empresa: 1, revenda: 1, tipoAlteracao: "A", tabela: "OFI_SEGUIMENTO", chave: model.Seguimento.ToString(), objAnterior: modelAntigo, objAtual: model);

        }

        public void DeleteOfiSeguimento(int seguimento, IDbTransaction transaction = null)
        {
            // Read before the deletion, inside the same optional transaction as the delete.
            var modelAntigo = DbContext.Obter<OfiSeguimentoModel>(GetSelectString() + $" where SEGUIMENTO = {seguimento}", null, transaction);
            var query = $@"delete from OFI_SEGUIMENTO where SEGUIMENTO = {seguimento}";
            DbContext.Execute(query, null, transaction);
            // The old row is passed as both the previous and the current state, since nothing
            // remains after the delete.
            _funcoesGerais.GravaLogAlteracao(empresa: 1, revenda: 1, tipoAlteracao: "E", tabela: "OFI_SEGUIMENTO", chave: seguimento.ToString(), objAnterior: modelAntigo, objAtual: modelAntigo);

        }

        public bool VerificaBanco(int seguimento)
        {
            // True when BaseModulo.ExisteRegistro finds a row with this segment code.
            return ExisteRegistro("OFI_SEGUIMENTO", $"SEGUIMENTO = {seguimento}");
        }


        public SelRegistro SelRegistroSeguimento(string selecionados)
        {
            // Single-choice picker with a numeric segment key; fields are split by "." and records
            // by ",". Unlike the section picker, its query has no parameters and no ORDER BY.
            SelRegistro selRegistro = new SelRegistro();

            selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCampoChave = "Seguimento";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.Colunas = new string[] { "Seguimento", "Descrição" };
            selRegistro.fCommandText = @"  SELECT  SEGUIMENTO,
                                    DES_SEGUIMENTO 
                            FROM    OFI_SEGUIMENTO";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = selecionados;
            // Executed before returning, as in the section picker.
            selRegistro.execute();

            return selRegistro;
        }
    }
}
