using System.Text;

namespace CSPLibNET2
{
    /// <summary>
    /// Структура отображает состояние запроса, было ли исполнено и по каким причинам не было исполнено
    /// </summary>
    public class PKIStatusInfo : Sequence
    {
        internal ShortInteger code = new ShortInteger(); ///< Код состояния
        internal Sequence statusString = new Sequence(); ///< Строковая дополнительная информация
        internal ShortInteger failinfo = new ShortInteger(); ///< Битовая дополнительная информация

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public PKIStatusInfo()
        {
            add(code);
            // Optional list of free-text strings.
            add(statusString.of(new AnyString()).optional());
            // failinfo is read with tag 3 and is optional.
            add(failinfo.@in(3).optional());
        }
        
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <returns>new object</returns>
        public override object Clone()
        {
            // Returns an empty structure, not a copy of the content.
            return new PKIStatusInfo();
        }

        /// <summary>
        /// PODPrints the content to the buffer
        /// </summary>
        /// <param name="buf">string buffer</param>
        /// <param name="indent">indent for the printing</param>
        public override void PrintBody(StringBuilder buf, string indent)
        {
            buf.Append("PKIStatus: ");
            // Codes from 6 upward are printed as WRONG_STATUS; a negative code would index out of
            // range.
            buf.Append(code.value < statusName.Length ? statusName[code.value] : "WRONG_STATUS ");
            buf.Append(":" + Codec.IntToString(code.value));
            // The failure name is printed only when failinfo was actually decoded or set.
            if (failinfo.isupdated())
            {
                string failName;
                // failinfo is matched as a whole number against these bit positions, so a value
                // with several bits set prints WRONG_FAILURE_STATUS.
                switch (failinfo.value)
                {
                    case badAlg:
                        failName = "BadAlgorithm";
                        break;
                    case badRequest:
                        failName = "BadRequest";
                        break;
                    case badDataFormat:
                        failName = "BadDataFormat";
                        break;
                    case timeNotAvailable:
                        failName = "timeNotAvailable";
                        break;
                    case unacceptedPolicy:
                        failName = "unacceptedPolicy";
                        break;
                    case unacceptedExtension:
                        failName = "unacceptedExtension";
                        break;
                    case addInfoNotAvailable:
                        failName = "addInfoNotAvailable";
                        break;
                    case systemFailure:
                        failName = "systemFailure";
                        break;
                    default:
                        failName = "WRONG_FAILURE_STATUS";
                        break;
                }
                buf.Append(" " + failName + ":" + Codec.IntToString(failinfo.value));
            }
        }

        /// <summary>
        /// Фабрикувальное статическое значение
        /// </summary>
        public static PKIStatusInfo factory = new PKIStatusInfo();

        // status

        /// <summary>
        /// Статус исполнения: запрос обработан успешно
        /// </summary>
        public const int granted   = 0;

        /// <summary>
        /// Запрос обработан успешно: но некоторые поля могли измениться
        /// </summary>
        public const int grantedWithMods   = 1;

        /// <summary>
        /// Заявка отклонена, статус не предоставлялся
        /// </summary>
        public const int rejection = 2;

        /// <summary>
        /// Завка ожидает обработки, статус не предоставляется
        /// </summary>
        public const int waiting = 3;

        /// <summary>
        /// Ошибка обработки заявки, связанная с отзывом сертификата, статус не предоставляется
        /// </summary>
        public const int revocationWarning = 4;

        /// <summary>
        /// Заявка на отзыв обработана: невозможно рассматривать данные, связанные с отзывом
        /// </summary>
        public const int revocationNotification = 5;

        /// <summary>
        /// Максимально возможный статус
        /// </summary>
        public const int maxPKIStatus = 6;

        //failureInfo
        /// <summary>
        /// Не распознанный идентификатор алгоритма
        /// </summary>
        public const int badAlg   = 0;

        /// <summary>
        /// Запрос не может быть исполнен ввиду его неизвестности или недопустимости для данного приложения
        /// </summary>
        public const int badRequest  = 2;

        /// <summary>
        /// Некоторый элемент запроса имеет неверный формат данных
        /// </summary>
        public const int badDataFormat = 5;

        /// <summary>
        /// Запрос не может быть обработан, поскольку невозможно получить точное время на данный момент
        /// </summary>
        public const int timeNotAvailable   = 14;

        /// <summary>
        /// Запрос не может быть обработан по итогу политики TSA. Повторный запрос может быть успешным с другой политикой
        /// </summary>
        public const int unacceptedPolicy = 15;

        /// <summary>
        /// Необходимо добавить расширения, которое не распознается сервером
        /// </summary>
        public const int unacceptedExtension = 16;

        /// <summary>
        /// Необходимо добавить дополнительную информацию, которая еще не доступна
        /// </summary>
        public const int addInfoNotAvailable = 17;

        /// <summary>
        /// Запрос должен быть отменен из-за ошибки на сервере, статус не распознан
        /// </summary>
        public const int systemFailure = 25;

        /// <summary>
        /// Indexed by status code 0 to 5; must stay in step with the status constants.
        /// </summary>
        internal static string[] statusName = { "granted", "grantedWithMods", "rejection", "waiting", "revocationWarning", "revocationNotification" };
    }
}
