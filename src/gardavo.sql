-- gardavo: the site's tables (SQL Server), and the first admin account.
create table sorts(id int identity(1,1) primary key,sort nvarchar(50) not null,typeid int not null,state int not null default 2,listid int not null default 0);
create table type_sort(id int identity(1,1) primary key,type_name nvarchar(50) not null,from_sortid int not null,soft_count int not null default 0);
create table soft(id int identity(1,1) primary key,soft_names nvarchar(100) not null,from_type nvarchar(50),typeid int,from_sortid int,addtime datetime not null default getdate(),soft_garde nvarchar(50),downcount int not null default 0,softsize nvarchar(20),iscmd bit not null default 0);
create table down_addr(id int identity(1,1) primary key,dwon_addr nvarchar(255) not null,from_softid int not null);
create table article(id int identity(1,1) primary key,article_name nvarchar(100) not null,article_body ntext,addtime datetime not null default getdate(),difficulty nvarchar(50),look_count int not null default 0,from_sortid int,lastip nvarchar(50),iscmd bit not null default 0);
create table revert(id int identity(1,1) primary key,fromid int not null,retime datetime not null default getdate(),ip nvarchar(50),rebody ntext);
create table lockip(id int identity(1,1) primary key,ip nvarchar(50) not null);
create table userdata(id int identity(1,1) primary key,admin_name nvarchar(50) not null,admin_pwd nvarchar(50) not null,errorcount int not null default 0);
create table online(id int identity(1,1) primary key,ip nvarchar(50) not null,lasttime datetime not null);
-- admin / admin: change it after the first login.
insert into userdata(admin_name,admin_pwd) values('admin','21232F297A57A5A743894A0E4A801FC3');
