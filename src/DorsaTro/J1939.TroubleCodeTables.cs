/*
 * Fills the two tables DecodeTroubleCode reads: one maps SPN numbers to parameter names, the other
 * maps each FMI value 0 to 31 to a failure text. Each value is fetched through SPN(), which looks
 * up the index in _spnResources, so InitialiseSPNResource must have run first; the constructor
 * keeps that order. Because the strings are resolved here, both tables hold the text as it stood
 * at construction. An index missing from _spnResources is stored as its own digits rather than
 * causing a failure.
 */
using System.Collections.Generic;

namespace DorsaTro
{
    namespace EngineAssemblies
    {
        public partial class J1939 : EngineBase
        {
            #region *** Internal Methods ***

            /// <summary>
            ///  Fills the SPN and FMI trouble code look up tables
            /// </summary>
            private void InitialiseSPNCodeLookup()
            {
                // Both dictionaries are created afresh, so calling this method again replaces the
                // earlier tables instead of adding to them and hitting duplicate-key exceptions
                // from Add.
                _spnCodes = new Dictionary<uint, string>();
                _fmiCodes = new Dictionary<uint, string>();

                // Keys are SPN numbers as DecodeTroubleCode extracts them, that is, the trouble
                // code shifted right by 8. Each key must be unique, since Add throws on a repeat
                // and would abort the constructor. An SPN with no key here, such as 113 between
                // 112 and 114, decodes to the generic numeric text only.
                _spnCodes.Add(0, SPN(80023));
                // SPN 16 shares 80050 with SPNs 95 and 1382, so all three decode to the same name.
                // Many later entries share keys the same way, so editing one resource can rename
                // several SPNs.
                _spnCodes.Add(16, SPN(80050));
                _spnCodes.Add(21, SPN(80037));
                _spnCodes.Add(22, SPN(80031));
                _spnCodes.Add(52, SPN(80073));
                _spnCodes.Add(81, SPN(80089));
                _spnCodes.Add(82, SPN(80005));
                // Keys are written as int literals and convert implicitly to the uint key type
                // because they are non-negative constants; a negative literal would not compile
                // here.
                _spnCodes.Add(91, SPN(80000));
                _spnCodes.Add(94, SPN(80054));
                _spnCodes.Add(95, SPN(80050));
                _spnCodes.Add(96, SPN(80053));
                _spnCodes.Add(97, SPN(80116));
                _spnCodes.Add(98, SPN(80040));
                _spnCodes.Add(99, SPN(80080));
                _spnCodes.Add(100, SPN(80081));
                _spnCodes.Add(101, SPN(80031));
                _spnCodes.Add(102, SPN(80021));
                _spnCodes.Add(103, SPN(80111));
                _spnCodes.Add(104, SPN(80108));
                _spnCodes.Add(105, SPN(80072));
                _spnCodes.Add(106, SPN(80003));
                _spnCodes.Add(107, SPN(80002));
                _spnCodes.Add(108, SPN(80017));
                _spnCodes.Add(109, SPN(80028));
                _spnCodes.Add(110, SPN(80029));
                _spnCodes.Add(111, SPN(80026));
                _spnCodes.Add(112, SPN(80025));
                _spnCodes.Add(114, SPN(80018));
                _spnCodes.Add(115, SPN(80009));
                // SPN 153 is one of four codes, with 22, 101 and 1264, that take 80031.
                _spnCodes.Add(153, SPN(80031));
                _spnCodes.Add(156, SPN(80070));
                _spnCodes.Add(157, SPN(80069));
                // SPN 158 shares 80020 with SPNs 444 and 1376.
                _spnCodes.Add(158, SPN(80020));
                _spnCodes.Add(159, SPN(80062));
                _spnCodes.Add(164, SPN(80068));
                _spnCodes.Add(167, SPN(80011));
                _spnCodes.Add(168, SPN(80039));
                _spnCodes.Add(171, SPN(80012));
                _spnCodes.Add(172, SPN(80004));
                _spnCodes.Add(173, SPN(80049));
                _spnCodes.Add(174, SPN(80059));
                _spnCodes.Add(175, SPN(80041));
                _spnCodes.Add(176, SPN(80109));
                _spnCodes.Add(183, SPN(80057));
                // Worked example: trouble code 0xBE00 gives SPN 0xBE = 190, found here, and FMI 0,
                // mapped to 81004. DecodeTroubleCode therefore formats both parts with
                // J1939_SuccessfulMessageDecode before joining them with J1939_TroubleCodeFormat.
                _spnCodes.Add(190, SPN(80044));
                _spnCodes.Add(191, SPN(80086));
                _spnCodes.Add(228, SPN(80045));
                _spnCodes.Add(234, SPN(80036));
                _spnCodes.Add(235, SPN(80102));
                _spnCodes.Add(236, SPN(80101));
                _spnCodes.Add(247, SPN(80098));
                _spnCodes.Add(249, SPN(80099));
                _spnCodes.Add(273, SPN(80044));
                _spnCodes.Add(281, SPN(80001));
                _spnCodes.Add(282, SPN(80087));
                _spnCodes.Add(285, SPN(80063));
                _spnCodes.Add(286, SPN(80075));
                _spnCodes.Add(323, SPN(80092));
                _spnCodes.Add(324, SPN(80113));
                _spnCodes.Add(441, SPN(80016));
                _spnCodes.Add(442, SPN(80016));
                _spnCodes.Add(443, SPN(80030));
                _spnCodes.Add(444, SPN(80020));
                _spnCodes.Add(512, SPN(80047));
                _spnCodes.Add(513, SPN(80047));
                _spnCodes.Add(515, SPN(80044));
                _spnCodes.Add(586, SPN(80077));
                _spnCodes.Add(587, SPN(80079));
                _spnCodes.Add(588, SPN(80091));
                _spnCodes.Add(589, SPN(80010));
                // SPNs 590 to 594 all resolve to 80064, five codes with one name.
                _spnCodes.Add(590, SPN(80064));
                _spnCodes.Add(591, SPN(80064));
                _spnCodes.Add(592, SPN(80064));
                _spnCodes.Add(593, SPN(80064));
                _spnCodes.Add(594, SPN(80064));
                // SPNs 620 and 678 both take 80035.
                _spnCodes.Add(620, SPN(80035));
                _spnCodes.Add(627, SPN(80034));
                _spnCodes.Add(637, SPN(80046));
                // SPNs 651 to 656 all take 80067.
                _spnCodes.Add(651, SPN(80067));
                _spnCodes.Add(652, SPN(80067));
                _spnCodes.Add(653, SPN(80067));
                _spnCodes.Add(654, SPN(80067));
                _spnCodes.Add(655, SPN(80067));
                _spnCodes.Add(656, SPN(80067));
                _spnCodes.Add(678, SPN(80035));
                // The sixteen SPNs 701 to 716 all take 80014, which 1083 and 1084 further down
                // reuse as well.
                _spnCodes.Add(701, SPN(80014));
                _spnCodes.Add(702, SPN(80014));
                _spnCodes.Add(703, SPN(80014));
                _spnCodes.Add(704, SPN(80014));
                _spnCodes.Add(705, SPN(80014));
                _spnCodes.Add(706, SPN(80014));
                _spnCodes.Add(707, SPN(80014));
                _spnCodes.Add(708, SPN(80014));
                _spnCodes.Add(709, SPN(80014));
                _spnCodes.Add(710, SPN(80014));
                _spnCodes.Add(711, SPN(80014));
                _spnCodes.Add(712, SPN(80014));
                _spnCodes.Add(713, SPN(80014));
                _spnCodes.Add(714, SPN(80014));
                _spnCodes.Add(715, SPN(80014));
                _spnCodes.Add(716, SPN(80014));
                _spnCodes.Add(1040, SPN(80100));
                _spnCodes.Add(1081, SPN(80112));
                _spnCodes.Add(1082, SPN(80027));
                _spnCodes.Add(1083, SPN(80014));
                _spnCodes.Add(1084, SPN(80014));
                // SPNs 1107 to 1110 share 80043, while 1111 takes a different key.
                _spnCodes.Add(1107, SPN(80043));
                _spnCodes.Add(1108, SPN(80043));
                _spnCodes.Add(1109, SPN(80043));
                _spnCodes.Add(1110, SPN(80043));
                _spnCodes.Add(1111, SPN(80033));
                _spnCodes.Add(1122, SPN(80007));
                _spnCodes.Add(1123, SPN(80007));
                _spnCodes.Add(1124, SPN(80008));
                _spnCodes.Add(1125, SPN(80008));
                _spnCodes.Add(1126, SPN(80008));
                _spnCodes.Add(1127, SPN(80103));
                _spnCodes.Add(1128, SPN(80103));
                _spnCodes.Add(1129, SPN(80103));
                _spnCodes.Add(1130, SPN(80103));
                _spnCodes.Add(1131, SPN(80072));
                _spnCodes.Add(1132, SPN(80072));
                _spnCodes.Add(1133, SPN(80072));
                _spnCodes.Add(1134, SPN(80074));
                _spnCodes.Add(1135, SPN(80041));
                _spnCodes.Add(1136, SPN(80037));
                // SPNs 1137 to 1156 all take 80049, the key SPN 173 also uses; the run 1157 to
                // 1167 after it shares 80076.
                _spnCodes.Add(1137, SPN(80049));
                _spnCodes.Add(1138, SPN(80049));
                _spnCodes.Add(1139, SPN(80049));
                _spnCodes.Add(1140, SPN(80049));
                _spnCodes.Add(1141, SPN(80049));
                _spnCodes.Add(1142, SPN(80049));
                _spnCodes.Add(1143, SPN(80049));
                _spnCodes.Add(1144, SPN(80049));
                _spnCodes.Add(1145, SPN(80049));
                _spnCodes.Add(1146, SPN(80049));
                _spnCodes.Add(1147, SPN(80049));
                _spnCodes.Add(1148, SPN(80049));
                _spnCodes.Add(1149, SPN(80049));
                _spnCodes.Add(1150, SPN(80049));
                _spnCodes.Add(1151, SPN(80049));
                _spnCodes.Add(1152, SPN(80049));
                _spnCodes.Add(1153, SPN(80049));
                _spnCodes.Add(1154, SPN(80049));
                _spnCodes.Add(1155, SPN(80049));
                _spnCodes.Add(1156, SPN(80049));
                _spnCodes.Add(1157, SPN(80076));
                _spnCodes.Add(1158, SPN(80076));
                _spnCodes.Add(1159, SPN(80076));
                _spnCodes.Add(1160, SPN(80076));
                _spnCodes.Add(1161, SPN(80076));
                _spnCodes.Add(1162, SPN(80076));
                _spnCodes.Add(1163, SPN(80076));
                _spnCodes.Add(1164, SPN(80076));
                _spnCodes.Add(1165, SPN(80076));
                _spnCodes.Add(1166, SPN(80076));
                _spnCodes.Add(1167, SPN(80076));
                _spnCodes.Add(1168, SPN(80108));
                _spnCodes.Add(1169, SPN(80111));
                _spnCodes.Add(1170, SPN(80111));
                _spnCodes.Add(1171, SPN(80111));
                // From 1168 to 1192, consecutive SPNs move through several turbo keys in small
                // runs. 80105 and 80106 hold the same resource, so 1172 to 1175 and 1180 to 1183
                // all decode alike despite pointing at different keys.
                _spnCodes.Add(1172, SPN(80105));
                _spnCodes.Add(1173, SPN(80105));
                _spnCodes.Add(1174, SPN(80106));
                _spnCodes.Add(1175, SPN(80106));
                _spnCodes.Add(1176, SPN(80104));
                _spnCodes.Add(1177, SPN(80104));
                _spnCodes.Add(1178, SPN(80104));
                _spnCodes.Add(1179, SPN(80104));
                _spnCodes.Add(1180, SPN(80106));
                _spnCodes.Add(1181, SPN(80106));
                _spnCodes.Add(1182, SPN(80106));
                _spnCodes.Add(1183, SPN(80106));
                _spnCodes.Add(1184, SPN(80110));
                _spnCodes.Add(1185, SPN(80110));
                _spnCodes.Add(1186, SPN(80110));
                _spnCodes.Add(1187, SPN(80110));
                _spnCodes.Add(1188, SPN(80114));
                _spnCodes.Add(1189, SPN(80114));
                _spnCodes.Add(1190, SPN(80114));
                _spnCodes.Add(1191, SPN(80114));
                _spnCodes.Add(1192, SPN(80114));
                _spnCodes.Add(1193, SPN(80096));
                _spnCodes.Add(1200, SPN(80095));
                _spnCodes.Add(1201, SPN(80022));
                // SPN 1203 reuses 80028 from SPN 109, and 1208 two entries below reuses 80081 from
                // SPN 100.
                _spnCodes.Add(1203, SPN(80028));
                _spnCodes.Add(1204, SPN(80038));
                _spnCodes.Add(1208, SPN(80081));
                _spnCodes.Add(1209, SPN(80048));
                _spnCodes.Add(1210, SPN(80090));
                _spnCodes.Add(1212, SPN(80013));
                _spnCodes.Add(1237, SPN(80093));
                _spnCodes.Add(1239, SPN(80052));
                _spnCodes.Add(1240, SPN(80052));
                _spnCodes.Add(1241, SPN(80078));
                _spnCodes.Add(1247, SPN(80042));
                _spnCodes.Add(1248, SPN(80047));
                _spnCodes.Add(1249, SPN(80047));
                _spnCodes.Add(1264, SPN(80031));
                _spnCodes.Add(1266, SPN(80032));
                _spnCodes.Add(1300, SPN(80022));
                _spnCodes.Add(1347, SPN(80056));
                // SPN 1349 reuses 80069, which SPN 157 also takes.
                _spnCodes.Add(1349, SPN(80069));
                _spnCodes.Add(1350, SPN(80097));
                _spnCodes.Add(1376, SPN(80020));
                _spnCodes.Add(1380, SPN(80085));
                _spnCodes.Add(1381, SPN(80055));
                _spnCodes.Add(1382, SPN(80050));
                _spnCodes.Add(1387, SPN(80015));
                _spnCodes.Add(1388, SPN(80015));
                _spnCodes.Add(1389, SPN(80058));
                _spnCodes.Add(1390, SPN(80061));
                _spnCodes.Add(1391, SPN(80061));
                _spnCodes.Add(1392, SPN(80006));
                // SPNs 1393 to 1412 share 80066, and the following 1413 to 1436 share 80065:
                // forty-four codes over two names.
                _spnCodes.Add(1393, SPN(80066));
                _spnCodes.Add(1394, SPN(80066));
                _spnCodes.Add(1395, SPN(80066));
                _spnCodes.Add(1396, SPN(80066));
                _spnCodes.Add(1397, SPN(80066));
                _spnCodes.Add(1398, SPN(80066));
                _spnCodes.Add(1399, SPN(80066));
                _spnCodes.Add(1400, SPN(80066));
                _spnCodes.Add(1401, SPN(80066));
                _spnCodes.Add(1402, SPN(80066));
                _spnCodes.Add(1403, SPN(80066));
                _spnCodes.Add(1404, SPN(80066));
                _spnCodes.Add(1405, SPN(80066));
                _spnCodes.Add(1406, SPN(80066));
                _spnCodes.Add(1407, SPN(80066));
                _spnCodes.Add(1408, SPN(80066));
                _spnCodes.Add(1409, SPN(80066));
                _spnCodes.Add(1410, SPN(80066));
                _spnCodes.Add(1411, SPN(80066));
                _spnCodes.Add(1412, SPN(80066));
                _spnCodes.Add(1413, SPN(80065));
                _spnCodes.Add(1414, SPN(80065));
                _spnCodes.Add(1415, SPN(80065));
                _spnCodes.Add(1416, SPN(80065));
                _spnCodes.Add(1417, SPN(80065));
                _spnCodes.Add(1418, SPN(80065));
                _spnCodes.Add(1419, SPN(80065));
                _spnCodes.Add(1420, SPN(80065));
                _spnCodes.Add(1421, SPN(80065));
                _spnCodes.Add(1422, SPN(80065));
                _spnCodes.Add(1423, SPN(80065));
                _spnCodes.Add(1424, SPN(80065));
                _spnCodes.Add(1425, SPN(80065));
                _spnCodes.Add(1426, SPN(80065));
                _spnCodes.Add(1427, SPN(80065));
                _spnCodes.Add(1428, SPN(80065));
                _spnCodes.Add(1429, SPN(80065));
                _spnCodes.Add(1430, SPN(80065));
                _spnCodes.Add(1431, SPN(80065));
                _spnCodes.Add(1432, SPN(80065));
                _spnCodes.Add(1433, SPN(80065));
                _spnCodes.Add(1434, SPN(80065));
                _spnCodes.Add(1435, SPN(80065));
                _spnCodes.Add(1436, SPN(80065));
                _spnCodes.Add(1440, SPN(80051));
                _spnCodes.Add(1441, SPN(80051));
                _spnCodes.Add(1442, SPN(80060));
                _spnCodes.Add(1443, SPN(80060));
                // SPNs 1444 to 1465 all take 80024. SPNs 1466 to 1475 have no entry and decode to
                // generic text.
                _spnCodes.Add(1444, SPN(80024));
                _spnCodes.Add(1445, SPN(80024));
                _spnCodes.Add(1446, SPN(80024));
                _spnCodes.Add(1447, SPN(80024));
                _spnCodes.Add(1448, SPN(80024));
                _spnCodes.Add(1449, SPN(80024));
                _spnCodes.Add(1450, SPN(80024));
                _spnCodes.Add(1451, SPN(80024));
                _spnCodes.Add(1452, SPN(80024));
                _spnCodes.Add(1453, SPN(80024));
                _spnCodes.Add(1454, SPN(80024));
                _spnCodes.Add(1455, SPN(80024));
                _spnCodes.Add(1456, SPN(80024));
                _spnCodes.Add(1457, SPN(80024));
                _spnCodes.Add(1458, SPN(80024));
                _spnCodes.Add(1459, SPN(80024));
                _spnCodes.Add(1460, SPN(80024));
                _spnCodes.Add(1461, SPN(80024));
                _spnCodes.Add(1462, SPN(80024));
                _spnCodes.Add(1463, SPN(80024));
                _spnCodes.Add(1464, SPN(80024));
                _spnCodes.Add(1465, SPN(80024));
                // SPNs 1476 to 1478 use three different keys, but those keys all hold
                // J1939_OilQuality, so the decoded names match.
                _spnCodes.Add(1476, SPN(80082));
                _spnCodes.Add(1477, SPN(80083));
                _spnCodes.Add(1478, SPN(80084));
                _spnCodes.Add(1665, SPN(80107));
                _spnCodes.Add(1675, SPN(80094));
                _spnCodes.Add(1681, SPN(80019));
                _spnCodes.Add(1682, SPN(80019));
                _spnCodes.Add(1692, SPN(80071));
                _spnCodes.Add(1693, SPN(80115));
                _spnCodes.Add(1694, SPN(80078));
                _spnCodes.Add(1695, SPN(80088));
                _spnCodes.Add(1696, SPN(80088));
                // SPNs 1772 and 1773 reuse 80044, already used by 190, 273 and 515. SPNs 1774 and
                // 1775 reuse 80047, used by 512, 513, 1248 and 1249.
                _spnCodes.Add(1772, SPN(80044));
                _spnCodes.Add(1773, SPN(80044));
                _spnCodes.Add(1774, SPN(80047));
                _spnCodes.Add(1775, SPN(80047));
                // SPN 3719 is the only SPN above 1775 and the only one that draws its name from
                // the 81000 block. SPN() matches any key, so the block makes no difference.
                _spnCodes.Add(3719, SPN(81025));

                // Every FMI value 0 to 31 gets an entry, matching the five-bit mask in
                // DecodeTroubleCode, so its FMI lookup never misses while this table is intact.
                // FMI 0 to 19 map in order onto 81004 to 81023; for example, FMI 3 takes 81007.
                _fmiCodes.Add(0, SPN(81004));
                _fmiCodes.Add(1, SPN(81005));
                _fmiCodes.Add(2, SPN(81006));
                _fmiCodes.Add(3, SPN(81007));
                _fmiCodes.Add(4, SPN(81008));
                _fmiCodes.Add(5, SPN(81009));
                _fmiCodes.Add(6, SPN(81010));
                _fmiCodes.Add(7, SPN(81011));
                _fmiCodes.Add(8, SPN(81012));
                _fmiCodes.Add(9, SPN(81013));
                _fmiCodes.Add(10, SPN(81014));
                _fmiCodes.Add(11, SPN(81015));
                _fmiCodes.Add(12, SPN(81016));
                _fmiCodes.Add(13, SPN(81017));
                _fmiCodes.Add(14, SPN(81018));
                _fmiCodes.Add(15, SPN(81019));
                _fmiCodes.Add(16, SPN(81020));
                _fmiCodes.Add(17, SPN(81021));
                _fmiCodes.Add(18, SPN(81022));
                _fmiCodes.Add(19, SPN(81023));
                // FMI 20 to 30 all fall back to the generic 81002 text, eleven codes sharing one
                // name.
                _fmiCodes.Add(20, SPN(81002));
                _fmiCodes.Add(21, SPN(81002));
                _fmiCodes.Add(22, SPN(81002));
                _fmiCodes.Add(23, SPN(81002));
                _fmiCodes.Add(24, SPN(81002));
                _fmiCodes.Add(25, SPN(81002));
                _fmiCodes.Add(26, SPN(81002));
                _fmiCodes.Add(27, SPN(81002));
                _fmiCodes.Add(28, SPN(81002));
                _fmiCodes.Add(29, SPN(81002));
                _fmiCodes.Add(30, SPN(81002));
                // FMI 31 takes 81024 rather than the generic text that 20 to 30 use.
                _fmiCodes.Add(31, SPN(81024));
            }
            #endregion
        }
    }
}
