-- データベースのテーブル (SQL Server LocalDB)
-- 列名は各データクラスのプロパティ名、型はプロパティの型 (int, bigint=long, decimal, nvarchar=string, datetime, bit)
IF OBJECT_ID(N'dbo.Config') IS NULL
CREATE TABLE dbo.Config (
	ID        int           NOT NULL,
	Value     int           NOT NULL,
	Type      nvarchar(50)  NULL,
	Date      datetime      NOT NULL,
	Name      nvarchar(256) NULL,
	Text      nvarchar(max) NULL,
	SearchID  int           NOT NULL,
	SearchRev int           NOT NULL
)
GO
IF OBJECT_ID(N'dbo.Search') IS NULL
CREATE TABLE dbo.Search (
	ID         int            NOT NULL,
	Rev        int            NOT NULL,
	Name       nvarchar(256)  NULL,
	Keyword    nvarchar(512)  NULL,
	CategoryID int            NOT NULL,
	Category   nvarchar(512)  NULL,
	MinPrice   decimal(19, 0) NOT NULL,
	MaxPrice   decimal(19, 0) NOT NULL,
	ItemState  int            NOT NULL,
	StoreState int            NOT NULL,
	Seller     nvarchar(256)  NULL,
	Filter     int            NOT NULL,
	StartDate  datetime       NOT NULL,
	EndDate    datetime       NOT NULL,
	URL        nvarchar(max)  NULL,
	PRIMARY KEY (ID, Rev)
)
GO
IF OBJECT_ID(N'dbo.[Option]') IS NULL
CREATE TABLE dbo.[Option] (
	SearchID   int            NOT NULL PRIMARY KEY,
	ItemState  int            NOT NULL,
	StoreState int            NOT NULL,
	MinPrice   decimal(19, 0) NOT NULL,
	MaxPrice   decimal(19, 0) NOT NULL
)
GO
IF OBJECT_ID(N'dbo.Result') IS NULL
CREATE TABLE dbo.Result (
	AuctionID nvarchar(50) NOT NULL,
	SearchID  int          NOT NULL,
	SearchRev int          NOT NULL,
	PRIMARY KEY (AuctionID, SearchID, SearchRev)
)
GO
IF OBJECT_ID(N'dbo.Auction') IS NULL
CREATE TABLE dbo.Auction (
	AuctionID  nvarchar(50)  NOT NULL PRIMARY KEY,
	Category   nvarchar(512) NULL,
	Title      nvarchar(512) NULL,
	CategoryID int           NOT NULL,
	Bids       int           NOT NULL,
	StartPrice bigint        NOT NULL,
	EndPrice   bigint        NOT NULL,
	ItemState  int           NOT NULL,
	StoreState int           NOT NULL,
	Seller     nvarchar(256) NULL,
	Date       datetime      NOT NULL,
	URL        nvarchar(max) NULL,
	BidHistURL nvarchar(max) NULL
)
GO
IF OBJECT_ID(N'dbo.BidHist') IS NULL
CREATE TABLE dbo.BidHist (
	AuctionID nvarchar(50)  NOT NULL,
	Bidder    nvarchar(256) NOT NULL,
	Status    nvarchar(50)  NULL,
	Eva       int           NOT NULL,
	Price     bigint        NOT NULL,
	Number    int           NOT NULL,
	Date      datetime      NOT NULL,
	URL       nvarchar(max) NULL,
	PRIMARY KEY (AuctionID, Bidder)
)
GO
