CREATE TABLE closingEntry (closingDate datetime);
CREATE TABLE userRights (Role varchar(50), nameType varchar(10), name varchar(50), permission varchar(20));
