-- The lab's challan tables and the procedures the page calls (MariaDB); safe to load again.
CREATE TABLE IF NOT EXISTS tbChallanMaster (ChallanID INT AUTO_INCREMENT PRIMARY KEY, ChallanDate DATETIME, CustID INT,
  Cust_Challanno VARCHAR(50), Cust_ChallanDate DATE, Challan_Description VARCHAR(500), ReportDeliveryDate DATE,
  ReceivedBy INT, ReviewedBy INT, Priority INT);
CREATE TABLE IF NOT EXISTS tbWitness (WitnessID INT AUTO_INCREMENT PRIMARY KEY, ChallanID INT, AgencyNm VARCHAR(200), Witness VARCHAR(200));
CREATE TABLE IF NOT EXISTS tbAuditData (AuditID INT AUTO_INCREMENT PRIMARY KEY, UserID INT, ActionDate DATETIME, ActionCategory INT,
  KeyValue INT, KeyText VARCHAR(150), ActionComment INT, Remark VARCHAR(200));

DELIMITER //
-- Dates come as text, "dd/MM/yyyy" from the calendar with a time appended, and '' comes for numbers a call doesn't use.
CREATE OR REPLACE PROCEDURE sp_tbChallanMaster(flag INT, ChallanID INT, ChallanDate VARCHAR(50), CustID VARCHAR(20),
  Cust_Challanno VARCHAR(50), Cust_ChallanDate VARCHAR(50), Challan_Description VARCHAR(500), ReportDeliveryDate VARCHAR(50),
  ReceivedBy INT, ReviewedBy INT, Priority VARCHAR(10), OUT ResultId INT, OUT OutParaID VARCHAR(150), OUT OutParaTable VARCHAR(150))
BEGIN
  SET ResultId = 0;
  IF flag = 3 THEN
    SELECT c.Cust_Challanno, DATE_FORMAT(c.Cust_ChallanDate, '%d/%m/%Y') AS Cust_ChallanDate, c.Challan_Description,
      DATE_FORMAT(c.ReportDeliveryDate, '%d/%m/%Y') AS ReportDeliveryDate, c.Priority
    FROM tbChallanMaster c WHERE c.ChallanID = ChallanID;
  ELSEIF flag = 4 THEN
    IF EXISTS (SELECT 1 FROM tbChallanMaster c WHERE c.Cust_Challanno = Cust_Challanno AND c.ChallanID <> ChallanID) THEN
      SET ResultId = 2;
    ELSE
      UPDATE tbChallanMaster c SET c.Cust_Challanno = Cust_Challanno,
        c.Cust_ChallanDate = STR_TO_DATE(NULLIF(SUBSTRING_INDEX(Cust_ChallanDate, ' ', 1), ''), '%d/%m/%Y'),
        c.Challan_Description = Challan_Description,
        c.ReportDeliveryDate = STR_TO_DATE(NULLIF(SUBSTRING_INDEX(ReportDeliveryDate, ' ', 1), ''), '%d/%m/%Y'),
        c.Priority = Priority
      WHERE c.ChallanID = ChallanID;
      SET ResultId = 1, OutParaID = ChallanID, OutParaTable = CONCAT('Challan ', Cust_Challanno);
    END IF;
  END IF;
END//

CREATE OR REPLACE PROCEDURE sp_tbWitness(flag INT, WitnessID VARCHAR(20), ChallanID INT, AgencyNm VARCHAR(200), Witness VARCHAR(200),
  OUT ResultId INT, OUT OutParaID VARCHAR(150), OUT OutParaTable VARCHAR(150))
BEGIN
  SET ResultId = 0;
  IF flag = 1 THEN
    IF EXISTS (SELECT 1 FROM tbWitness w WHERE w.ChallanID = ChallanID AND w.AgencyNm = AgencyNm) THEN
      SET ResultId = 2;
    ELSE
      INSERT INTO tbWitness (ChallanID, AgencyNm, Witness) VALUES (ChallanID, AgencyNm, Witness);
      SET ResultId = 1, OutParaID = LAST_INSERT_ID();
    END IF;
  ELSEIF flag = 3 THEN
    SELECT w.WitnessID, w.ChallanID, w.AgencyNm, w.Witness FROM tbWitness w WHERE w.ChallanID = ChallanID;
  ELSEIF flag = 4 THEN
    UPDATE tbWitness w SET w.AgencyNm = AgencyNm WHERE w.WitnessID = WitnessID;
    SET ResultId = 1;
  ELSEIF flag = 6 THEN
    DELETE FROM tbWitness WHERE tbWitness.WitnessID = WitnessID;
    SET ResultId = ROW_COUNT() > 0;
  END IF;
END//

CREATE OR REPLACE PROCEDURE sp_tbAuditData(UserID INT, ActionDate VARCHAR(50), ActionCategory INT, KeyValue INT, KeyText VARCHAR(150),
  ActionComment INT, Remark VARCHAR(200))
BEGIN
  INSERT INTO tbAuditData (UserID, ActionDate, ActionCategory, KeyValue, KeyText, ActionComment, Remark)
  VALUES (UserID, STR_TO_DATE(ActionDate, '%m/%d/%y %H:%i'), ActionCategory, KeyValue, KeyText, ActionComment, Remark);
END//
DELIMITER ;
