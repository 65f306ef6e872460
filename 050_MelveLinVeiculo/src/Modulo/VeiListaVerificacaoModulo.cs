/*
 * Maintains vehicle verification list headers in VEI_LISTA_VERIFICACAO, each numbered within a
 * company and reseller and tagged with vehicle types. The types are stored in TIPO_FAMILIA as a
 * comma-separated string of the letters A, C, M, Q, T and O, and callers see them as S/N flags in
 * ControleTipoFamilia. Reads fill the flags with PreparaControleTipoFamilia, and writes rebuild
 * the string from the flags with PreparaTipoFamilia before executing SQL. Inserts, updates and
 * deletes each log a change entry, and a list cannot be deleted while
 * VeiListaVerificacaoItemModulo still returns items for it. HabilitaTipoVeiculo reports which
 * types no other list uses, and SelRegistroEntregaRecebimentoVeiculo builds a SelRegistro lookup
 * over the lists.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// No constructor is declared here; DbContext comes from BaseModulo.
    /// </summary>
    public class VeiListaVerificacaoModulo : BaseModulo
    {
        /// <summary>
        /// Audit helper used by Post, Put and Delete for their change log entries.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Lists all verification lists of a company and reseller, ordered by number, with each
        /// row's flags filled in from its TIPO_FAMILIA.
        /// </summary>
        public List<VeiListaVerificacaoModel> Get(int empresa, int revenda)
        {
            var sql = @"SELECT EMPRESA AS Empresa,
                                        REVENDA AS Revenda,
                                        LISTA_VERIFICACAO AS ListaVerificacao,
                                        DES_LISTA_VERIFICACAO AS DesListaVerificacao,
                                        CHECKLISTID AS CheckListID,
                                        TIPO_FAMILIA AS TipoFamilia
                                FROM VEI_LISTA_VERIFICACAO
                                WHERE EMPRESA = :empresa
                                AND REVENDA = :revenda
                                ORDER BY LISTA_VERIFICACAO";
            var lista = DbContext.ObterLista<VeiListaVerificacaoModel>(sql, new { empresa, revenda });
            lista.ForEach(listaVerificacao => PreparaControleTipoFamilia(listaVerificacao));
            return lista;
        }
        
        /// <summary>
        /// Reads one list by key and fills its flags before returning; Put and Delete use this read
        /// as the before image for their log entries.
        /// </summary>
        public VeiListaVerificacaoModel Get(int empresa, int revenda, int listaVerificacao)
        {
            var sql = @"SELECT EMPRESA AS Empresa,
                                    REVENDA AS Revenda,
                                    LISTA_VERIFICACAO AS ListaVerificacao,
                                    DES_LISTA_VERIFICACAO AS DesListaVerificacao,
                                    CHECKLISTID AS CheckListID,
                                    TIPO_FAMILIA AS TipoFamilia
                                FROM VEI_LISTA_VERIFICACAO
                                WHERE EMPRESA = :empresa
                                AND REVENDA = :revenda
                                AND LISTA_VERIFICACAO = :listaVerificacao";
            var veiListaVerficacao = DbContext.Obter<VeiListaVerificacaoModel>(sql, new { empresa, revenda, listaVerificacao });
            PreparaControleTipoFamilia(veiListaVerficacao);
            return veiListaVerficacao;
        }
        
        /// <summary>
        /// Creates a list. The number comes from BuscaProximoNumero for the LISTA_VERIFICACAO
        /// column and replaces anything the caller set, and the description is upper-cased.
        /// TIPO_FAMILIA is rebuilt from ControleTipoFamilia, which must therefore be set. The
        /// response carries the new number and a fixed success message.
        /// </summary>
        public VeiListaVerificacaoInsertReturn Post(VeiListaVerificacaoModel veiListaVerificacao)
        {
            // Uses a new FuncoesGerais instance rather than the _funcoesGerais field.
            veiListaVerificacao.ListaVerificacao = new FuncoesGerais().BuscaProximoNumero(1, 1, "VEI_LISTA_VERIFICACAO",
            "LISTA_VERIFICACAO");
            // The description must not be null here, since ToUpper is called on it directly.
            veiListaVerificacao.DesListaVerificacao = veiListaVerificacao.DesListaVerificacao.ToUpper();
            PreparaTipoFamilia(veiListaVerificacao);

            var sql = @"INSERT INTO VEI_LISTA_VERIFICACAO 
                                            ( EMPRESA, REVENDA, LISTA_VERIFICACAO, DES_LISTA_VERIFICACAO, CHECKLISTID, TIPO_FAMILIA )
                                    VALUES 
                                            ( :Empresa, :Revenda, :ListaVerificacao, :DesListaVerificacao, :CheckListID, :TipoFamilia )";

            DbContext.Execute(sql, veiListaVerificacao);
            _funcoesGerais.GravaLogAlteracao(veiListaVerificacao.Empresa, veiListaVerificacao.Revenda, "I", "VEI_LISTA_VERIFICACAO",
                $"{veiListaVerificacao.Empresa}-{veiListaVerificacao.Revenda}-{veiListaVerificacao.ListaVerificacao}", veiListaVerificacao, veiListaVerificacao);

            return new VeiListaVerificacaoInsertReturn
            {
                ListaVerificacao = veiListaVerificacao.ListaVerificacao,
                Mensagem = string.Format("{0} inserido(a) com sucesso!", "Lista de Verificação do veículo")
            };
        }

        /// <summary>
        /// Updates the description, CHECKLISTID and TIPO_FAMILIA of an existing list; the stored
        /// row is read first so that the log entry holds both the previous and the new state.
        /// </summary>
        public void Put(VeiListaVerificacaoModel veiListaVerificacao)
        {
            var antigo = Get(veiListaVerificacao.Empresa, veiListaVerificacao.Revenda, veiListaVerificacao.ListaVerificacao);

            veiListaVerificacao.DesListaVerificacao = veiListaVerificacao.DesListaVerificacao.ToUpper();
            var sql = @"UPDATE VEI_LISTA_VERIFICACAO SET 
                                    DES_LISTA_VERIFICACAO = :DesListaVerificacao, 
                                    CHECKLISTID = :CheckListID,
                                    TIPO_FAMILIA = :TipoFamilia
                                    WHERE EMPRESA = :Empresa 
                                    AND REVENDA = :Revenda 
                                    AND LISTA_VERIFICACAO = :ListaVerificacao";
            // Runs after the SQL text is built but before it executes, so the TIPO_FAMILIA sent to
            // the database comes from the flags and not from any TipoFamilia the caller filled in.
            PreparaTipoFamilia(veiListaVerificacao);
            DbContext.Execute(sql, veiListaVerificacao);
            _funcoesGerais.GravaLogAlteracao(veiListaVerificacao.Empresa, veiListaVerificacao.Revenda, "A", "VEI_LISTA_VERIFICACAO",
                $"{veiListaVerificacao.Empresa}-{veiListaVerificacao.Revenda}-{veiListaVerificacao.ListaVerificacao}", antigo, veiListaVerificacao);
        }

        /// <summary>
        /// Deletes a list header only when it has no items, reading the row beforehand so that the
        /// log entry keeps its content.
        /// </summary>
        public void Delete(int empresa, int revenda, int listaVerificacao)
        {
            // GetTodosItemLista joins VEI_CHECK_LIST, so only items with a matching checklist row
            // count toward this check.
            if (new VeiListaVerificacaoItemModulo().GetTodosItemLista(empresa, revenda, listaVerificacao).Count > 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Este Check List não pode ser excluído. Deve-se excluir primeiro os intes do Check List.");
            }

            var dados = Get(empresa, revenda, listaVerificacao);

            var sql = @"DELETE FROM VEI_LISTA_VERIFICACAO
                                    WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND LISTA_VERIFICACAO = :listaVerificacao";

            DbContext.Execute(sql, new { empresa, revenda, listaVerificacao });
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "VEI_LISTA_VERIFICACAO", $"{empresa}-{revenda}-{listaVerificacao}", dados, dados);
        }

        /// <summary>
        /// Returns plain number/description pairs for the given company and reseller, ordered by
        /// number, without filling any flags.
        /// </summary>
        public List<ListaVerificacaoModel> RetornaListaVerificacao(int Empresa, int Revenda)
        {
            var sql = @"Select LISTA_VERIFICACAO ListaVerificacao, 
                               DES_LISTA_VERIFICACAO as DescricaoListaVerificacao 
                        from VEI_LISTA_VERIFICACAO 
                               where EMPRESA = :Empresa 
                                 and REVENDA = :Revenda
                        order by LISTA_VERIFICACAO";

            return DbContext.ObterLista<ListaVerificacaoModel>(sql, new  { Empresa, Revenda });
        }

        /// <summary>
        /// Reports which vehicle types are still free. For each letter it counts the other lists of
        /// the company and reseller whose TIPO_FAMILIA contains that letter, leaving out the list
        /// being edited, and returns 'S' when the count is zero. If another list stores "A,M",
        /// Automoveis and Motos come back 'N' and the other four 'S'.
        /// </summary>
        public VeiListaVerificacaoTipoFamilia HabilitaTipoVeiculo(int empresa, int revenda, int listaVerificacao)
        {
            var sql = @"SELECT 
	                                COUNT(CASE WHEN VLV.TIPO_FAMILIA LIKE '%A%' THEN 1 END) QtdeAutomoveis,
	                                COUNT(CASE WHEN VLV.TIPO_FAMILIA LIKE '%C%' THEN 1 END) QtdeCaminhoes,
	                                COUNT(CASE WHEN VLV.TIPO_FAMILIA LIKE '%M%' THEN 1 END) QtdeMotos,
	                                COUNT(CASE WHEN VLV.TIPO_FAMILIA LIKE '%Q%' THEN 1 END) QtdeMaquinas,
	                                COUNT(CASE WHEN VLV.TIPO_FAMILIA LIKE '%T%' THEN 1 END) QtdeTratores,
	                                COUNT(CASE WHEN VLV.TIPO_FAMILIA LIKE '%O%' THEN 1 END) QtdeOnibus
                                FROM
	                                VEI_LISTA_VERIFICACAO VLV 
                                WHERE
	                                VLV.EMPRESA = :empresa
                                AND VLV.REVENDA = :revenda
                                AND VLV.LISTA_VERIFICACAO <> :listaVerificacao";
            // An aggregate with no GROUP BY returns one row even when no other list exists; all
            // counts are then zero and every flag is 'S'.
            var tipoFamilia = DbContext.Obter<VeiTotalTipoFamilia>(sql, new { empresa, revenda, listaVerificacao });
            return new VeiListaVerificacaoTipoFamilia { 
                Automoveis =tipoFamilia.QtdeAutomoveis == 0 ? 'S' : 'N',
                Caminhoes = tipoFamilia.QtdeCaminhoes == 0 ? 'S' : 'N',
                Motos = tipoFamilia.QtdeMotos == 0 ? 'S' : 'N',
                Maquinas = tipoFamilia.QtdeMaquinas == 0 ? 'S' : 'N',
                Tratores = tipoFamilia.QtdeTratores == 0 ? 'S' : 'N',
                Onibus = tipoFamilia.QtdeOnibus == 0 ? 'S' : 'N'
            };
        }

        /// <summary>
        /// Replaces ControleTipoFamilia with a new object and sets each flag to 'S' when its letter
        /// appears in TIPO_FAMILIA and 'N' otherwise, so "A,T" marks Automoveis and Tratores. When
        /// TIPO_FAMILIA is null or empty, the flags keep whatever defaults the new object has.
        /// </summary>
        public void PreparaControleTipoFamilia(VeiListaVerificacaoModel listaVerificacao)
        {
            listaVerificacao.ControleTipoFamilia = new VeiListaVerificacaoTipoFamilia();
            if (!string.IsNullOrEmpty(listaVerificacao.TipoFamilia)) {
                listaVerificacao.ControleTipoFamilia.Automoveis = listaVerificacao.TipoFamilia.Contains("A") ? 'S' : 'N';
                listaVerificacao.ControleTipoFamilia.Caminhoes = listaVerificacao.TipoFamilia.Contains("C") ? 'S' : 'N';
                listaVerificacao.ControleTipoFamilia.Motos = listaVerificacao.TipoFamilia.Contains("M") ? 'S' : 'N';
                listaVerificacao.ControleTipoFamilia.Maquinas = listaVerificacao.TipoFamilia.Contains("Q") ? 'S' : 'N';
                listaVerificacao.ControleTipoFamilia.Tratores = listaVerificacao.TipoFamilia.Contains("T") ? 'S' : 'N';
                listaVerificacao.ControleTipoFamilia.Onibus = listaVerificacao.TipoFamilia.Contains("O") ? 'S' : 'N';
            }
        }
        /// <summary>
        /// Does the reverse of PreparaControleTipoFamilia: it appends "X," for each flag equal to
        /// 'S' in the fixed order A, C, M, Q, T, O, then drops the trailing comma. With Automoveis
        /// and Motos set the string is "A,M," and then "A,M"; any value other than 'S' counts as
        /// not selected.
        /// </summary>
        public void PreparaTipoFamilia(VeiListaVerificacaoModel listaVerificacao)
        {
            listaVerificacao.TipoFamilia = listaVerificacao.ControleTipoFamilia.Automoveis== 'S' ? "A," :null;
            // C# treats null as empty when concatenating, so if no flag is set the result ends as
            // an empty string rather than null.
            listaVerificacao.TipoFamilia +=  listaVerificacao.ControleTipoFamilia.Caminhoes == 'S' ?"C," : null;
            listaVerificacao.TipoFamilia += listaVerificacao.ControleTipoFamilia.Motos == 'S' ?"M," : null;
            listaVerificacao.TipoFamilia += listaVerificacao.ControleTipoFamilia.Maquinas == 'S' ?"Q," : null;
            listaVerificacao.TipoFamilia += listaVerificacao.ControleTipoFamilia.Tratores == 'S' ?"T," : null;
            listaVerificacao.TipoFamilia += listaVerificacao.ControleTipoFamilia.Onibus == 'S' ?"O," : null;
            // Guards the trim so that an empty result is left as it is.
            if (!string.IsNullOrEmpty(listaVerificacao.TipoFamilia))
            {
                listaVerificacao.TipoFamilia = listaVerificacao.TipoFamilia.Substring(0, listaVerificacao.TipoFamilia.Length-1);
            }
        }
        
        /// <summary>
        /// Configures a SelRegistro to list this company's and reseller's verification lists as
        /// code and description pairs, with single selection and the caller's preselected values,
        /// then runs it and returns the populated object.
        /// </summary>
        public SelRegistro SelRegistroEntregaRecebimentoVeiculo(SelRegistroRevendaRequest pFiltro)
        {
            SelRegistro lVeiLista = new SelRegistro();
            lVeiLista.fChaveTipoString = true;
            lVeiLista.fCampoChave = "Cód.";
            lVeiLista.fCampoDescricao = "Descrição Lista Verificação";
            lVeiLista.fSeparadorCampo = ".";
            lVeiLista.fSeparadorRegistro = ",";
            lVeiLista.Colunas = new string[] { "Cód.", "Descrição Lista Verificação" };
            // The :Empresa and :Revenda values come from pFiltro, which is assigned to Parameters
            // below.
            lVeiLista.fCommandText = @"SELECT LISTA_VERIFICACAO, DES_LISTA_VERIFICACAO
                                    FROM VEI_LISTA_VERIFICACAO
                                   WHERE EMPRESA = :Empresa
                                     AND REVENDA = :Revenda
                                   order by LISTA_VERIFICACAO";
            lVeiLista.fIndice = 0;
            lVeiLista.Parameters = pFiltro;
            lVeiLista.fMultiplaEscolha = false;
            lVeiLista.fSelecionados = pFiltro.Selecionados;
            lVeiLista.execute();
            return lVeiLista;

        }
    }
}
