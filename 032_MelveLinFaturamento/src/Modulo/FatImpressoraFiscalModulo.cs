/*
 * Maintains fiscal printer records in FAT_IMPRESSORA_FISCAL, keyed by company, revenda and printer
 * number. Reads return either full rows or code/description pairs for combos. Each insert, update
 * and delete also writes a change log through FuncoesGerais.GravaLogAlteracao with an operation
 * letter, the table name, a dash-joined key and before/after images. Update and delete first load
 * the stored row, so the log holds its state before the change.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils;
using static MelveLin.Utils.Conexao;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public class FatImpressoraFiscalModulo : BaseModulo
    {
        /// <summary>
        /// Writes the change-log entries for every insert, update and delete in this class.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        
        /// <summary>
        /// Returns all printers of one company and revenda with every column listed in
        /// GetSelectString.
        /// </summary>
        public List<FatImpressoraFiscalModel> GetFatMntImpressoraFiscal(int Empresa, int Revenda)
        {
            var sql = GetSelectString() + $" Where EMPRESA = {Empresa} and REVENDA = {Revenda}";

            return Conexao.GetInstance().ObterLista<FatImpressoraFiscalModel>(sql);
        }
        /// <summary>
        /// Returns only the printer number and description for each printer of the company and
        /// revenda, to fill a selection list.
        /// </summary>
        public List<FatMntImpressoraFiscalCombo> GetFatImpressoraFiscalCombos(int Empresa, int Revenda)
        {
            var sql = @$"select 
                                   IMPRESSORA as Impressora,
                                   DES_IMPRESSORA as DesImpressora
                               from FAT_IMPRESSORA_FISCAL where EMPRESA = {Empresa} and REVENDA = {Revenda}";

            return Conexao.GetInstance().ObterLista<FatMntImpressoraFiscalCombo>(sql);
        }

        /// <summary>
        /// VAL_GRANDE_TOTAL_ECF is read here but is not among the columns that the insert or update
        /// write.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        IMPRESSORA as Impressora,
                        DES_IMPRESSORA as DesImpressora,
                        LOJA as Loja,
                        NUMERO_SERIE as NumeroSerie,
                        CODFISCAL_OPERACAO_ISENTO as CodfiscalOperacaoIsento,
                        CODFISCAL_OPERACAO_SUBTRIB as CodfiscalOperacaoSubtrib,
                        MODELO_IMPRESSORA as ModeloImpressora,
                        MARCA_IMPRESSORA as MarcaImpressora,
                        COD_NACIONAL_IDENTIF_ECF as CodNacionalIdentifEcf,
                        TIPO_ECF as TipoEcf,
                        VERSAO_SOFTWARE_BASICO_ECF as VersaoSoftwareBasicoEcf,
                        DATA_HORA_SBECF as DataHoraSbecf,
                        LETRA_MF_ADICIONAL as LetraMfAdicional,
                        VAL_GRANDE_TOTAL_ECF as ValGrandeTotalEcf,
                        NUM_CRO as NumCro,
                        CREDUCOES_Z as CreducoesZ,
                        VENDA_BRUTA as VendaBruta
                     from FAT_IMPRESSORA_FISCAL ";
        }
        /// <summary>
        /// Inserts a printer with all fields bound by name from the model.
        /// </summary>
        public void PostFatMntImpressoraFiscal(FatImpressoraFiscalModel model)
        {
            var sql = @"insert into FAT_IMPRESSORA_FISCAL 
                                    ( EMPRESA , 
                                      REVENDA , 
                                      IMPRESSORA , 
                                      DES_IMPRESSORA , 
                                      LOJA , 
                                      NUMERO_SERIE , 
                                      CODFISCAL_OPERACAO_ISENTO , 
                                      CODFISCAL_OPERACAO_SUBTRIB , 
                                      MODELO_IMPRESSORA , 
                                      MARCA_IMPRESSORA , 
                                      COD_NACIONAL_IDENTIF_ECF , 
                                      TIPO_ECF , 
                                      VERSAO_SOFTWARE_BASICO_ECF , 
                                      DATA_HORA_SBECF , 
                                      LETRA_MF_ADICIONAL , 
                                      NUM_CRO , 
                                      CREDUCOES_Z ,
                                      VENDA_BRUTA)
                                values
                                    (:Empresa, 
                                     :Revenda, 
                                     :Impressora, 
                                     :DesImpressora, 
                                     :Loja, 
                                     :NumeroSerie, 
                                     :CodfiscalOperacaoIsento, 
                                     :CodfiscalOperacaoSubtrib, 
                                     :ModeloImpressora, 
                                     :MarcaImpressora, 
                                     :CodNacionalIdentifEcf, 
                                     :TipoEcf, 
                                     :VersaoSoftwareBasicoEcf, 
                                     :DataHoraSbecf, 
                                     :LetraMfAdicional, 
                                     :NumCro, 
                                     :CreducoesZ,
                                     :VendaBruta)";
            DbContext.Execute(sql, model);

            // The log passes "I", and the model serves as both the before and after image. The key
            // reads like "1-2-3" for Empresa 1, Revenda 2, Impressora 3.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "FAT_IMPRESSORA_FISCAL",
                $"{model.Empresa}-{model.Revenda}-{model.Impressora}", model, model);
        }

        /// <summary>
        /// Impressora is the printer's current number and selects the row. The SET clause also
        /// writes IMPRESSORA from the model, so the printer can be renumbered. For example,
        /// argument 5 with model.Impressora 7 changes row 5 into 7.
        /// </summary>
        public void PutFatMntImpressoraFiscal(FatImpressoraFiscalModel model, int Impressora)
        {
            // Must run before the update, or the log's before image would already show the new
            // values.
            var registroOriginal = DbContext.Obter<FatImpressoraFiscalModel>($@"{GetSelectString()} where EMPRESA = {model.Empresa} and REVENDA = {model.Revenda} and IMPRESSORA = {Impressora}");

            var sql = @$"update FAT_IMPRESSORA_FISCAL set
                                    IMPRESSORA = :Impressora,
                                    DES_IMPRESSORA = :DesImpressora,
                                    LOJA = :Loja,
                                    NUMERO_SERIE = :NumeroSerie,
                                    CODFISCAL_OPERACAO_ISENTO = :CodfiscalOperacaoIsento,
                                    CODFISCAL_OPERACAO_SUBTRIB = :CodfiscalOperacaoSubtrib,
                                    MODELO_IMPRESSORA = :ModeloImpressora,
                                    MARCA_IMPRESSORA = :MarcaImpressora,
                                    COD_NACIONAL_IDENTIF_ECF = :CodNacionalIdentifEcf,
                                    TIPO_ECF = :TipoEcf,
                                    VERSAO_SOFTWARE_BASICO_ECF = :VersaoSoftwareBasicoEcf,
                                    DATA_HORA_SBECF = :DataHoraSbecf,
                                    LETRA_MF_ADICIONAL = :LetraMfAdicional,
                                    NUM_CRO = :NumCro,
                                    CREDUCOES_Z = :CreducoesZ,
                                    VENDA_BRUTA = :VendaBruta
                                where
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda and
                                    IMPRESSORA = {Impressora}";
            DbContext.Execute(sql, model);

            // The log passes "A" and keys the entry by the new printer number from the model.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "FAT_IMPRESSORA_FISCAL", 
                $"{model.Empresa}-{model.Revenda}-{model.Impressora}", registroOriginal, model);
        }
        /// <summary>
        /// Deletes one printer after loading it so that it can be logged.
        /// </summary>
        public void DeleteFatMntImpressoraFiscal(int Empresa, int Revenda, int Impressora)
        {
            var registroOriginal = DbContext.Obter<FatImpressoraFiscalModel>($@"{GetSelectString()} where EMPRESA = {Empresa} and REVENDA = {Revenda} and IMPRESSORA = {Impressora}");

            var sql = $@"delete from FAT_IMPRESSORA_FISCAL 
                                where
                                    EMPRESA = {Empresa} and
                                    REVENDA = {Revenda} and
                                    IMPRESSORA = {Impressora}";
            // Executes with no parameter object, since every value is already in the SQL text.
            DbContext.Execute(sql);

            // The log passes "E", and the deleted row serves as both the before and after image.
            _funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E", "FAT_IMPRESSORA_FISCAL", 
                $"{Empresa}-{Revenda}-{Impressora}", registroOriginal, registroOriginal);
        }

        /// <summary>
        /// True when a printer with this company, revenda and number is already stored.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int Impressora)
        {
            var sql = GetSelectString() + @$" where EMPRESA = {Empresa} and Revenda = {Revenda} and IMPRESSORA = {Impressora}";

            return GetInstance().Obter<FatImpressoraFiscalModel>(sql) != null;
        }

    }
}
