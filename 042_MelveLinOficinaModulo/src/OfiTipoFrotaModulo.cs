/*
 * Maintains the fleet types in OFI_TIPO_FROTA: listing, insert, update and delete, a list of the
 * types a seller does not yet have in a region, and a selector setup. Update and delete read the
 * existing row first so the change log gets a before image. Any failure in them becomes a 412
 * error saying the row is used elsewhere. Change-log writes go through one FuncoesGerais instance
 * held for the life of the object and are recorded under company 1 and dealership 1.
 */
using Dapper;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Geral;
using MelveLin.ExceptionManager;
using System.Data.Common;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public class OfiTipoFrotaModulo : BaseModulo
    {
        /// <summary>
        /// Created without a DbContext, unlike the FuncoesGerais used in the fleet-size update and
        /// delete.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        private static string GetSelectString()
        {
            return @"select 
                        TIPO_FROTA as TipoFrota, 
                        DESCRICAO as Descricao,
                        TIPO_FROTA_RENAULT as TipoFrotaRenault
                    from OFI_TIPO_FROTA ";
        }

        public List<OfiTipoFrotaModel> GetOfiTipoFrotaVendedor(int Empresa, int Revenda, int Vendedor, int Regiao)
        {
            // Returns the types absent from FAT_REG_VEN_TIPO_FROTA for this company, dealership,
            // seller and region. The four integers are written into the SQL text rather than
            // bound.
            var sqlCommand = $@"select 
                                    TIPO_FROTA as TipoFrota, 
                                    DESCRICAO as Descricao 
                                from OFI_TIPO_FROTA 
                                where TIPO_FROTA not in 
                            (select TIPO_FROTA from FAT_REG_VEN_TIPO_FROTA 
                             where EMPRESA = {Empresa} and REVENDA = {Revenda} and VENDEDOR = {Vendedor} and REGIAO = {Regiao})";

            // Runs through the Conexao singleton instead of the module's DbContext.
            return Conexao.GetInstance().ObterLista<OfiTipoFrotaModel>(sqlCommand, true);
        }

        public List<OfiTipoFrotaModel> GetOfiTipoFrota()
        {
            string sqlCommand = GetSelectString() + " order by TIPO_FROTA";

            return DbContext.ObterLista<OfiTipoFrotaModel>(sqlCommand, new { });
        }

        public void PostOfiTipoFrota(OfiTipoFrotaModel model)
        {
            var sqlCommand = @"insert into OFI_TIPO_FROTA 
                                    (TIPO_FROTA,DESCRICAO,TIPO_FROTA_RENAULT)
                                    values
                                (:TipoFrota,:Descricao,:TipoFrotaRenault)";

            DbContext.Execute(sqlCommand, model);

            // The new row is logged as both the before and the after image, keyed by TipoFrota as
            // text.
            _funcoesGerais.GravaLogAlteracao(
                    empresa: 1,
                    revenda: 1,
                    "I",
                    "OFI_TIPO_FROTA",
                    model.TipoFrota.ToString(),
                    model,
                    model);
        }

        public void PutOfiTipoFrota(OfiTipoFrotaModel model, int tipoFrotaOriginal)
        {
            try
            {
                // The before image is read by the original key, an integer written into the text.
                OfiTipoFrotaModel antes = DbContext.Obter<OfiTipoFrotaModel>($"{GetSelectString()} where TIPO_FROTA = {tipoFrotaOriginal}");

                // The key may change: the row found by tipoFrotaOriginal receives model.TipoFrota.
                DbContext.Execute(@"    Update OFI_TIPO_FROTA 
                                            SET TIPO_FROTA =:TipoFrota, 
                                                DESCRICAO = :Descricao, 
                                                TIPO_FROTA_RENAULT = :TipoFrotaRenault 
                                            WHERE TIPO_FROTA = :tipoFrotaOriginal ",
                                                new
                                                {
                                                    model.TipoFrota,
                                                    model.Descricao,
                                                    model.TipoFrotaRenault,
                                                    tipoFrotaOriginal
                                                }
                                        );

                _funcoesGerais.GravaLogAlteracao(
                    empresa: 1,
                    revenda: 1,
                    "A",
                    "OFI_TIPO_FROTA",
                    model.TipoFrota.ToString(),
                    antes,
                    model);
            }
            catch
            {
                // Failures of the read, the update and the log alike are caught here and all
                // reported as the row being in use elsewhere.
                throw new BeltaroException("Não foi possível atualizar o registro, pois o mesmo é utilizado em outras tabelas do sistema.", statusCode: 412);
            }
        }

        public void DeleteOfiTipoFrota(int tipoFrota)
        {
            try
            {
                OfiTipoFrotaModel antes = DbContext.Obter<OfiTipoFrotaModel>($"{GetSelectString()} where TIPO_FROTA = {tipoFrota}");

                DbContext.Execute("DELETE FROM OFI_TIPO_FROTA WHERE TIPO_FROTA = :tipoFrota", new { tipoFrota });

                _funcoesGerais.GravaLogAlteracao(
                empresa: 1,
                revenda: 1,
                "E",
                     "OFI_TIPO_FROTA",
                tipoFrota.ToString(),
                    antes,
                    antes);
            }
            catch
            {
                // Deletion gets the same treatment, with the cannot-delete wording.
                throw new BeltaroException("Não foi possível excluir o registro, pois o mesmo é utilizado em outras tabelas do sistema.", statusCode: 412);
            }
        }

        public SelRegistro SelRegistroTipoFrota(BuscaSelRegistro pFiltro)
        {
            var sqlCommand = @" select TIPO_FROTA, DESCRICAO from OFI_TIPO_FROTA order by DESCRICAO ";

            // Configures a single-choice selector over code and description, with '.' between
            // fields, ',' between records and the caller's current selection preset; execute()
            // runs it before the object is returned.
            SelRegistro selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Codigo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sqlCommand,
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Codigo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
            selRegistro.execute();
            return selRegistro;
        }
    }
}
