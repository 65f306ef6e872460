/*
 * Reads, updates, deletes and inserts rows of VEI_BOLSA_VEICULO keyed by company and plate, and
 * runs two searches over it. Update and delete first read the current row through GetSelectString,
 * so that GravaLogAlteracao can record the prior state once a change succeeds; insert logs the
 * model it wrote. ConsultaListaBolsaVeiculos builds a filtered, joined list from whichever filter
 * fields are set. ObterInformacoesListaVeiConsultaVeiculoBolsa runs
 * ObterListaVeiConsultaVeiculoInclusaoBolsa and keeps only vehicles that pass
 * VerificarOpcionaisVeiculoBolsa, tagging each as used with origin BOLSA. Write methods take an
 * optional transaction and report the outcome as a status string.
 */
#region Includes

using MelveLin.DTO.Base;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

#endregion

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    ///  Classe que reperesenta as ações de controle de dados manipulados 
    ///  na tabela VEI_BOLSA_VEICULO. <para> </para>
    /// </summary>
    public class VeiBolsaVeiculoModulo : BaseModulo, IVeiBolsaVeiculoModulo
    {
        /// <summary>
        /// Serves both the change log written after each successful write and the permission check
        /// in the inclusion search.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Supplies the optional-items lookup that VerificarOpcionaisVeiculoBolsa uses to decide
        /// whether a vehicle is kept.
        /// </summary>
        private readonly VeiOpcionalModeloModulo veiOpcionalModeloModulo = new VeiOpcionalModeloModulo();

        /// <summary>
        /// Selects every mapped column with no WHERE clause and ends in a space, so callers append
        /// a where clause directly; update and delete use it to fetch the row before changing it.
        /// </summary>
        private string GetSelectString()
        {
            return @"SELECT 
						EMPRESA Empresa,
						PLACA Placa,
						REVENDA_ORIGEM RevendaOrigem,
						PROPRIETARIO Proprietario,
						COR Cor,
						MODELO Modelo,
						FAMILIA Familia,
						SITUACAO Situacao,
						ANO_MODELO AnoModelo,
						COMBUSTIVEL Combustivel,
						DTA_BOLSA DtaBolsa,
						VAL_PRETENDIDO ValPretendido,
						ANO_FABRICACAO AnoFabricacao,
						DES_VEICULO DesVeiculo,
						DTA_AQUISICAO DtaAquisicao,
						KILOMETRAGEM Kilometragem,
						ELEGIVEL_RENAULT ElegivelRenault
					FROM VEI_BOLSA_VEICULO ";
        }

        /// <summary>
        /// Returns the single row for the company and plate, binding both as named parameters; its
        /// column list matches GetSelectString.
        /// </summary>
        public BolsaVeiculoBaseModel ObterRegistroVeiBolsaVeiculo(int Empresa, string Placa)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						PLACA Placa,
						REVENDA_ORIGEM RevendaOrigem,
						PROPRIETARIO Proprietario,
						COR Cor,
						MODELO Modelo,
						FAMILIA Familia,
						SITUACAO Situacao,
						ANO_MODELO AnoModelo,
						COMBUSTIVEL Combustivel,
						DTA_BOLSA DtaBolsa,
						VAL_PRETENDIDO ValPretendido,
						ANO_FABRICACAO AnoFabricacao,
						DES_VEICULO DesVeiculo,
						DTA_AQUISICAO DtaAquisicao,
						KILOMETRAGEM Kilometragem,
						ELEGIVEL_RENAULT ElegivelRenault
					FROM VEI_BOLSA_VEICULO 
					WHERE 
						EMPRESA = :Empresa
					AND PLACA = :Placa";

            return DbContext.Obter<BolsaVeiculoBaseModel>(sql, new
            {
                Empresa,
                Placa,
            });
        }

        /// <summary>
        /// The row is located by EmpresaOriginal and PlacaOriginal, which may differ from
        /// registro's own Empresa and Placa, so this update can also change the key itself.
        /// </summary>
        public string AlteraRegistroVeiBolsaVeiculo(BolsaVeiculoBaseModel registro, int EmpresaOriginal, string PlacaOriginal,
                    IDbTransaction transaction = null)
        {
            // Read before the UPDATE on purpose: afterwards the row would hold the new values or a
            // new key, and the log would lose the prior state.
            var registroOriginal = DbContext.Obter<BolsaVeiculoBaseModel>($"{GetSelectString()} where EMPRESA = :EmpresaOriginal AND PLACA = :PlacaOriginal ",
                new
                {
                    EmpresaOriginal,
                    PlacaOriginal
                });
            // The two dates are written into the SQL text by CNPUtils.DataHoraPSql for the current
            // database, not bound as parameters, so they are absent from the parameter object
            // below. COR is in the SET list, so colour is updated with the other columns.
            string sql = $@"UPDATE VEI_BOLSA_VEICULO SET 
                    EMPRESA = :Empresa,
                    PLACA = :Placa,
                    REVENDA_ORIGEM = :RevendaOrigem,
                    PROPRIETARIO = :Proprietario,
                    COR = :Cor,
                    MODELO = :Modelo,
                    FAMILIA = :Familia,
                    SITUACAO = :Situacao,
                    ANO_MODELO = :AnoModelo,
                    COMBUSTIVEL = :Combustivel,
                    DTA_BOLSA = {CNPUtils.DataHoraPSql(registro.DtaBolsa, Conexao.BancoDados())},
                    VAL_PRETENDIDO = :ValPretendido,
                    ANO_FABRICACAO = :AnoFabricacao,
                    DES_VEICULO = :DesVeiculo,
                    DTA_AQUISICAO = {CNPUtils.DataHoraPSql(registro.DtaAquisicao, Conexao.BancoDados())},
                    KILOMETRAGEM = :Kilometragem,
                    ELEGIVEL_RENAULT = :ElegivelRenault
                WHERE EMPRESA = :EmpresaOriginal AND PLACA = :PlacaOriginal";
            try
            {

                // The anonymous object's property names match the :names in the SQL. The log entry
                // and the success message happen only when at least one row changed.
                if (DbContext.Execute(sql, new
                {
                    registro.Empresa,
                    registro.Placa,
                    registro.RevendaOrigem,
                    registro.Proprietario,
                    registro.Cor,
                    registro.Modelo,
                    registro.Familia,
                    registro.Situacao,
                    registro.AnoModelo,
                    registro.Combustivel,
                    registro.ValPretendido,
                    registro.AnoFabricacao,
                    registro.DesVeiculo,
                    registro.Kilometragem,
                    registro.ElegivelRenault,
                    EmpresaOriginal,
                    PlacaOriginal
                }, transaction) > 0)
                {
                    // The log key uses the new company and plate, e.g. company 3 and plate ABC1234
                    // give "3-ABC1234"; the row read earlier and the new model are passed as the
                    // before and after states, with action "A".
                    _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "VEI_BOLSA_VEICULO", $"{registro.Empresa}-{registro.Placa}", registroOriginal,
                        registro);
                    return "Registro atualizado com sucesso";
                }
                // Reached when no row matched the original key; nothing is logged in that case.
                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any database error becomes a BeltaroException with status 412 carrying the full
                // text of the original exception.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_BOLSA_VEICULO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Deletes the row for the company and plate, and logs the deletion with action "E" only
        /// when a row was actually removed.
        /// </summary>
        public string ExcluiRegistroVeiBolsaVeiculo(int Empresa, string Placa, IDbTransaction transaction = null)
        {
            // Fetched before the DELETE because the row no longer exists afterwards; the same
            // object is passed as both before and after state to the log.
            var registroOriginal = DbContext.Obter<BolsaVeiculoBaseModel>($"{GetSelectString()} where EMPRESA = :Empresa AND PLACA = :Placa ",
                new
                {
                    Empresa,
                    Placa
                });

            string sql = @"DELETE FROM VEI_BOLSA_VEICULO WHERE EMPRESA = :Empresa
					AND PLACA = :Placa";
            try
            {
                var qtdRegistrosAfetados = DbContext.Execute(sql, new
                {
                    Empresa,
                    Placa,
                }, transaction);
                if (qtdRegistrosAfetados > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_BOLSA_VEICULO", $"{Empresa}-{Placa}", registroOriginal,
                        registroOriginal);
                    // The deleted-row count goes into the message, e.g. one row gives "1
                    // registro(s) excluído(s) com sucesso".
                    return qtdRegistrosAfetados + " registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Database errors become a BeltaroException with status 412 that holds the full
                // text of the original exception.
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BOLSA_VEICULO'." + ex.ToString(), null, 412, "", null);
            }
        }

        /// <summary>
        /// Inserts the model as a new row. Exceptions from the insert are not caught here and reach
        /// the caller unchanged.
        /// </summary>
        public string InsertVeiculoDoClienteBolsa(BolsaVeiculoBaseModel model, IDbTransaction transaction = null)
        {
            // Sixteen columns are written, and ELEGIVEL_RENAULT is not among them, so this insert
            // does not store the model's ElegivelRenault. The two dates are formatted into the SQL
            // text for the current database.
            var sql = $@"insert into VEI_BOLSA_VEICULO 
                        (EMPRESA, PLACA, REVENDA_ORIGEM, PROPRIETARIO, COR, MODELO, FAMILIA, SITUACAO, ANO_MODELO, COMBUSTIVEL, 
                        DTA_BOLSA, VAL_PRETENDIDO, ANO_FABRICACAO, DES_VEICULO, DTA_AQUISICAO, KILOMETRAGEM)
                       values
                      (:Empresa,:Placa,:RevendaOrigem,:Proprietario,:Cor,:Modelo,
                      :Familia,:Situacao,:AnoModelo,:Combustivel, {CNPUtils.DataHoraPSql(model.DtaBolsa, Conexao.BancoDados())},
                      :ValPretendido,:AnoFabricacao,:DesVeiculo, {CNPUtils.DataHoraPSql(model.DtaAquisicao, Conexao.BancoDados())}, :Kilometragem )";
            // The model itself is the parameter object, so its property names must match the
            // :names above. On success the same model is logged as both before and after state,
            // with action "I".
            if (DbContext.Execute(sql, model, transaction) > 0)
            {
                _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "VEI_BOLSA_VEICULO", $"{model.Empresa}-{model.Placa}", model,
                    model);
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Lists one company's vehicles together with the client name and model description. At
        /// least one filter besides Empresa must be set, and an empty result is raised as an error
        /// rather than returned.
        /// </summary>
        public List<ConsultaBolsaVeiculosResponse> ConsultaListaBolsaVeiculos(ConsultaVeiBolsaVeiculoModel model)
        {

            // The inner joins drop any row whose owner has no FAT_CLIENTE entry or whose model has
            // no VEI_MODELO entry for the same company. The company condition is always applied.
            string sql = @" SELECT
                            v.EMPRESA AS Empresa,
                            v.PLACA AS Placa,
                            v.REVENDA_ORIGEM AS RevendaOrigem,
                            v.PROPRIETARIO AS Proprietario,
                            c.NOME AS ProprietarioDescricao,
                            v.COR AS CorCodigo,
                            v.MODELO AS ModeloCodigo,
                            m.DES_MODELO AS ModeloDescricao,
                            v.FAMILIA AS Familia,
                            v.SITUACAO AS SituacaoCodigo,
                            v.ANO_MODELO AS AnoModelo,
                            v.COMBUSTIVEL AS CombustivelCodigo,
                            v.DTA_BOLSA AS DtaBolsa,
                            v.VAL_PRETENDIDO AS ValPretendido,
                            v.ANO_FABRICACAO AS AnoFabricacao,
                            v.DES_VEICULO AS DesVeiculo,
                            v.DTA_AQUISICAO AS DtaAquisicao,
                            v.KILOMETRAGEM AS Kilometragem,
                            v.ELEGIVEL_RENAULT AS ElegivelRenault
                         FROM
                            Vei_bolsa_veiculo v
                        INNER JOIN FAT_CLIENTE c ON v.PROPRIETARIO = c.CLIENTE
                        INNER JOIN Vei_modelo m ON v.EMPRESA = m.EMPRESA 
                               AND v.MODELO = m.MODELO
                            WHERE v.EMPRESA = :Empresa
";

            // Empresa is not part of this check, so a request that sets only the company is
            // rejected.
            if (model.Placa == null && model.Proprietario == null && model.Modelo == null && model.Cor == null && model.AnoModelo == null && model.AnoMax == null && model.Situacao == null && model.ValPretendido == null && model.ValPretendidoMax == null && model.Combustivel == null)
            {
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }
            if (model.Placa != null)
            {
                sql = sql + " AND v.PLACA = :Placa ";
            }
            if (model.Proprietario != null)
            {
                sql = sql + " AND v.PROPRIETARIO = :Proprietario ";
            }
            if (model.Modelo != null)
            {
                sql = sql + " AND v.MODELO = :Modelo ";
            }
            if (model.Cor != null)
            {
                sql = sql + " AND v.COR = :Cor";
            }
            // With AnoModelo 2015 and AnoMax 2018, the text gets BETWEEN 2015 AND 2018 and then,
            // from the next block, ANO_MODELO <= 2018, which keeps the same range. With only
            // AnoModelo set, it is a lower bound.
            if (model.AnoModelo != null)
            {
                if (model.AnoMax != null)
                {
                    sql = sql + " AND v.ANO_MODELO BETWEEN :AnoModelo AND :AnoMax ";
                }
                else
                {
                    sql = sql + " AND v.ANO_MODELO >= :AnoModelo ";
                }
            }
            // Added whenever AnoMax is set, whether or not AnoModelo is.
            if (model.AnoMax != null)
            {
                sql = sql + " AND v.ANO_MODELO <= :AnoMax ";
            }
            if (model.Situacao != null)
            {
                sql = sql + " AND v.SITUACAO = :Situacao";
            }
            // Price follows the same pattern as years. With both bounds set, the text gets >= and
            // <=, and the <= is added again by the next block. With one bound set, the range is
            // open on the other side.
            if (model.ValPretendido != null)
            {
                if (model.ValPretendidoMax != null)
                {
                    sql = sql + " AND v.VAL_PRETENDIDO >= :ValPretendido ";
                    sql = sql + " AND v.VAL_PRETENDIDO <= :ValPretendidoMax ";
                }
                else
                {
                    sql = sql + " AND v.VAL_PRETENDIDO >= :ValPretendido ";
                }
            }
            if (model.ValPretendidoMax != null)
            {
                sql = sql + " AND v.VAL_PRETENDIDO <= :ValPretendidoMax ";
            }
            if (model.Combustivel != null)
            {
                sql = sql + " AND v.COMBUSTIVEL = :Combustivel";
            }
            // Rows come out grouped by model, then by colour, fuel and model year.
            sql += " ORDER BY v.MODELO, v.COR, v.COMBUSTIVEL, v.ANO_MODELO ";

            // The filter model is the parameter object, so each :name appended above must match
            // one of its properties.
            var lista = DbContext.ObterLista<ConsultaBolsaVeiculosResponse>(sql, model);

            // An empty result throws instead of returning an empty list, so callers receive "no
            // records" as an exception.
            if (!lista.Any())
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");
            }
            return lista;

        }

        /// <summary>
        /// Search used when including vehicles. It joins plate, model, colour and situation for the
        /// companies in FiltroEmpresa, and which situations are visible depends on the user's
        /// permission.
        /// </summary>
        public List<VeiConsultaVeiculoModel> ObterListaVeiConsultaVeiculoInclusaoBolsa(VeiFiltroConsultaVeiculoModel filtro, IDbTransaction transaction = null)
        {
            // Wraps the text in % for the LIKE below and changes the caller's filter object, e.g.
            // "GOL" becomes "%GOL%"; a second call with the same object wraps it again.
            if (!String.IsNullOrEmpty(filtro.Modelo))
            {
                filtro.Modelo = "%" + filtro.Modelo + "%";
            }

            if (!String.IsNullOrEmpty(filtro.Cor))
            {
                filtro.Cor = "%" + filtro.Cor + "%";
            }

            // The joins sit in the WHERE clause, so a vehicle appears only if its model, colour
            // and situation exist for the same company. val_pretendido is returned as both
            // ValorVenda and PrecoPublico.
            var sql = @"    select
                             bol.EMPRESA Empresa,
                             bol.REVENDA_ORIGEM RevendaOrigem,
                             bol.placa Placa,
                             bol.proprietario Proprietario,
                             bol.cor Cor,
                             cve.des_cor DesCor,
                             bol.modelo Modelo,
                             mod.des_modelo DesModelo,
                             bol.situacao Situacao,
                             sit.des_situacao DesSituacao,
                             bol.ano_modelo AnoModelo,
                             bol.combustivel Combustivel,
                             bol.dta_bolsa DataEntrada,
                             bol.val_pretendido ValorVenda,
                             bol.val_pretendido PrecoPublico,
                             bol.ano_fabricacao AnoFabricacao
                             from
                             VEI_BOLSA_VEICULO bol,
                             VEI_MODELO mod,
                             VEI_COR cve,
                             VEI_SITUACAO sit
                             where bol.empresa   = mod.empresa
                             and bol.modelo    = mod.modelo
                             and bol.empresa   = cve.empresa
                             and bol.cor       = cve.cor
                             and bol.empresa   = sit.empresa
                             and bol.situacao  = sit.situacao ";

            // Users granted function 379 by PermissaoFuncao also see situations at location 'F'
            // that are marked available for sale; all other users see only location 'E'.
            if (_funcoesGerais.PermissaoFuncao(filtro.Usuario, 379))
            {
                sql += @" and (sit.localizacao = 'E' or (SIT.LOCALIZACAO = 'F' and SIT.DISP_VENDA = 'S')) ";
            }
            else
            {
                sql += @" and sit.localizacao =  'E' ";
            }

            // FiltroEmpresa is bound into an IN list, and this condition is always added.
            sql += @" and bol.empresa in (:FiltroEmpresa) ";

            if (!string.IsNullOrEmpty(filtro.CodigoPlaca))
            {
                sql += " and bol.placa = :CodigoPlaca ";
            }

            if (!string.IsNullOrEmpty(filtro.Modelo))
            {
                sql += @"  and mod.des_modelo like :Modelo ";
            }
            if (!string.IsNullOrEmpty(filtro.Cor))
            {
                sql += @"  and cve.des_cor like :Cor ";
            }
            // Both years set gives a range. Only AnoInicial, or only AnoFinal, gives an exact
            // match on that year, e.g. AnoInicial 2019 with AnoFinal 0 selects model year 2019
            // only. Zero or negative counts as unset.
            if (filtro.AnoInicial > 0)
            {

                if (filtro.AnoFinal > 0)
                {
                    sql += " and bol.ano_modelo between :AnoInicial and :AnoFinal ";
                }
                else
                {
                    sql += " and bol.ano_modelo = :AnoInicial ";
                }
            }
            else if (filtro.AnoFinal > 0)
            {
                sql += " and bol.ano_modelo = :AnoFinal ";
            }

            // Both values set gives a range, only the minimum gives a lower bound, and only the
            // maximum gives an upper bound. Zero or negative counts as unset.
            if (filtro.ValorMinimo > 0)
            {

                if (filtro.ValorMaximo > 0)
                {
                    sql += " and bol.val_pretendido between :ValorMinimo and :ValorMaximo ";
                }
                else
                {
                    sql += " and bol.val_pretendido >= :ValorMinimo ";
                }

            }
            else if (filtro.ValorMaximo > 0)
            {
                sql += " and bol.val_pretendido <= :ValorMaximo ";
            }

            // Unlike ConsultaListaBolsaVeiculos, an empty result comes back as an empty list, and
            // the transaction is passed through.
            return DbContext.ObterLista<VeiConsultaVeiculoModel>(sql, filtro, transaction);
        }


        /// <summary>
        /// Returns true when no optional items are requested. Otherwise it returns true only if the
        /// lookup finds a match for this plate and model among the requested codes.
        /// </summary>
        public bool VerificarOpcionaisVeiculoBolsa(List<string> opcionais, int empresa, string placa, string modelo)
        {
            var exibeVeiculo = true;

            if (opcionais.Any())
            {
                // Adds "000000" to the list the caller passed before the lookup, so that list
                // grows by one entry on every call that reaches this line.
                opcionais.Add("000000");
                exibeVeiculo = false;
                var opcionaisVeiculo = veiOpcionalModeloModulo.ObterOpcionaisVeiculoBolsaPorPlacaModelo(placa, modelo, empresa, opcionais);
                if (opcionaisVeiculo.Any())
                {
                    exibeVeiculo = true;
                }
            }

            return exibeVeiculo;
        }


        /// <summary>
        /// Runs the inclusion search without a transaction, then keeps each vehicle that passes the
        /// optional-items check. Each kept vehicle is marked as used, from the Usado description
        /// through ToChar, and given origin "BOLSA".
        /// </summary>
        public List<VeiConsultaVeiculoModel> ObterInformacoesListaVeiConsultaVeiculoBolsa(VeiFiltroConsultaVeiculoModel filtro)
        {
            var veiculos = new List<VeiConsultaVeiculoModel>();
            foreach (var veiculo in ObterListaVeiConsultaVeiculoInclusaoBolsa(filtro))
            {
                // ListaOpcionais is called again for each vehicle, and when it returns a non-empty
                // list, each vehicle costs one optional-items lookup.
                if (VerificarOpcionaisVeiculoBolsa(filtro.ListaOpcionais(), veiculo.Empresa, veiculo.Placa, veiculo.Modelo))
                {
                    veiculo.NovoUsado = EnumNovoUsado.Usado.ObterDescricao().ToChar();
                    veiculo.Origem = "BOLSA";
                    veiculos.Add(veiculo);
                }
            }
            return veiculos;
        }
    }
}
